using UnityEngine;

/// <summary>
/// G-Link record service interface,
/// control for general record function.
/// it is used to integration for naver service 
/// </summary>
public interface IGLinkRecord
{
	/// <summary>
	/// start to record screen with microphon.
	/// </summary>
	void startRecord();

	/// <summary>
	/// stop record screen
	/// </summary>
	void stopRecord();
}
