/// <summary>
/// The Ts library's centring component; works as UICenterOnChild.
/// </summary>
public class TsUICenterOnChild : UICenterOnChild
{
}
