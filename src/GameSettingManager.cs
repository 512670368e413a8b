using System.Collections.Generic;

/// <summary>
/// Settings the server hands out at start: the game servers, by id (filled by coServerIndex).
/// </summary>
public class GameSettingManager : MonoSingleton<GameSettingManager>
{
	public Dictionary<int, ServerListData> serverList = new Dictionary<int, ServerListData>();
}
