/// <summary>
/// 顔の種類
/// </summary>
public enum FaceType{
	basic,			// 基本
	closeeyes,		// 瞬き
	smile,			// 笑顔
	angry,			// 怒り

	/// <summary>
	/// total equals the face count (4). New faces go above it.
	/// </summary>
	total,			// 総数
}
