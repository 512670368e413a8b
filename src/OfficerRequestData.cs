/*
 * Two serializable request records with identical fields: a record id, a request id, a player id,
 * a numeric status, and created and modified strings.
 */
using System;

[Serializable]
public class OfficerRequestData
{
    public int id;
    public int request_id;
    public int player_id;
    public int status;
    public string created = string.Empty;
    public string modified = string.Empty;
}

/// <summary>
/// Has the same shape as OfficerRequestData but is a separate type.
/// </summary>
[Serializable]
public class ServantRequestData
{
    public int id;
    public int request_id;
    public int player_id;
    public int status;
    public string created = string.Empty;
    public string modified = string.Empty;
}
