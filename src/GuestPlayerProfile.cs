using System;

/// <summary>
/// Another player's profile: a PlayerProfile that comes without currency_info.
/// </summary>
[Serializable]
public class GuestPlayerProfile : PlayerProfile
{
}
