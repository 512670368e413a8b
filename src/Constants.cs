
/// <summary>
/// Shared constants, imported with "using static Constants;" (APIRequest.PvpShopMission). The tutorial phase
/// that part once took from here is TutorialDataProcess.Phase.
/// </summary>
public static class Constants
{
}
