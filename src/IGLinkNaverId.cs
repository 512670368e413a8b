using UnityEngine;

/// <summary>
/// G-Link naver id service interface
/// it is used to integration for naver service 
/// </summary>
public interface IGLinkNaverId
{
	/// <summary>
	/// initialize this service
	/// </summary>
	void init( string clientId, string clientSecret );

	/// <summary>
	/// login naver Id
	/// </summary>
	void login();

	/// <summary>
	/// logout naver Id
	/// </summary>
	void logout();

	/// <summary>
	/// check login state for naver Id 
	/// </summary>
	bool isLogin();

	/// <summary>
	/// get naver profile 
	/// </summary>
	void getProfile();
}
