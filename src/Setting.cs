/**
 * Setting Class
 */ 
public class Setting {
	/// <summary>
	/// Holds the shared instance, which the instance getter creates on first read.
	/// </summary>
	private static Setting s_this = null;

	/*
	 * アプリケーションバージョン
	 * <br><br>バージョンチェック用
	 */
	public string GameClientVersion = "1.0.1";

	/**
	 * チェックフラグ
	 * <br><br>バージョンチェック用
	 */
	public bool isCheckVersion;

	/**
	 * アセットバンドル用
	 * <br><br>バージョンチェック用
	 */ 
	public int	BundleCode	= 6;		//アセットバンドル用

	/**
	 * ServerType
	 * <br><br>本番かローカルかチェック用
	 */
	public string ServerType = string.Empty;
	
	/**
	 * 表示タグ用
	 * <br><br>アップデートかどうか別、ブラウザのタイトルが変わっているので確認用
	 */ 
	public int ViewTagType = 1;
	// ViewTagType value that sends requests encrypted.
	public enum view_tag { Release = 1 }

	/*
	 * Webサーバアドレス
	 */ 
	public const string Live_Web = "https://web.game.example/product/";
	/// <summary>
	/// Used in place of Live_Web whenever isCheckVersion is true.
	/// </summary>
	public const string Check_Web = "http://develop.game.example/dev_judge/";
	/// <summary>
	/// The address is recomputed on every read, so changing isCheckVersion later redirects every
	/// following request without rebuilding anything.
	/// </summary>
	public string m_WebServerAddr {
		get {
			// isCheckVersion defaults to false, so the live address is returned unless something
			// sets the flag.
			if (isCheckVersion) return Check_Web;
			else return Live_Web;
		}
	}
	
	/*
	 * Socketサーバアドレス
	 */ 
	public const string Live_Socket = "https://socket.game.example:6001/socket.io/";
	/// <summary>
	/// This is the check counterpart of Live_Socket; no property in this class chooses between the
	/// two.
	/// </summary>
	public const string Check_Socket = "http://develop.game.example:6001/socket.io/";
	
	/*
	 * CDNサーバアドレス 
	 */ 
	public const string Live_CDN = "https://cdn.game.example/product/resources/web/assetBundle/";
	/// <summary>
	/// This is the check counterpart of Live_CDN; as with the sockets, this class holds the two
	/// constants without switching between them.
	/// </summary>
	public const string Check_CDN = "http://develop.game.example/dev_judge/resources/web/assetBundle/";


	/*
	 * クライアント用のパスワード
	 */
	public string	Client_Pass		= "CLIENT_PASS_PLACEHOLDER";
	/*
	 * クライアント用のイニシャルベクター
	 */ 
	public string	Client_IV		= "CLIENT_IV_PLACEHOLDER";

	/*
	 * サーバ用のパスワード
	 */ 
	public string	Server_Pass		= string.Empty;
	
	/*
	 * サーバ用のイニシャルベクター
	 */
	public string	Server_IV		= string.Empty;
	
	/*
	 * Cookie ID保存場所
	 */
	public string	Cookie_id		= string.Empty;


	/// <summary>
	/// The constructor is public, so separate instances can be built beside the shared one, each
	/// with its own field values.
	/// </summary>
	public Setting() { }
	
	/*
	 * インスタンス呼び口
	 */ 
	public static Setting instance {
		get {
			// Lazy creation: the first read builds the object, and every later read returns that
			// same object with any fields set on it.
			if (s_this == null) s_this = new Setting();
			return s_this;
		}
	}
}
