/// <summary>
/// Const values are compiled into callers, so changing one needs every referencing assembly
/// rebuilt.
/// </summary>
internal static class GLinkConfig
{
	
	//setting naver login
	public const string NaverLoginClientId	= "YOUR_NAVER_CLIENT_ID"; //naver client Id 
	public const string NaverLoginClientSecret	= "YOUR_NAVER_CLIENT_SECRET"; //naver client secret 

	//setting data about Cafe 
	public const int	CafeId					= 0; //네이버 cafe id 

	public const string NeoIdConsumerKey		= "YOUR_NAVER_CLIENT_ID"; //Neo Id 에 사용할 키 

	public const int	CommunityId				= 0; //naver 게임 id  

	public const string Language				= ""; //사용중인 언어 
}
