using UnityEngine;


/// <summary>
/// G-Link Statistics Service interface 
/// it is used to integration for naver service 
/// </summary>
public interface IGLinkStatistics
{
	/// <summary>
	/// send new user log 
	/// </summary>
	void sendNewUser( string gameUserId, string market);

	/// <summary>
	/// send pay user log 
	/// </summary>
	void sendPayUser( string gameUserId, double pay, string productCode, string currency, string market );
}
