using System;
using System.Collections;
using UnityEngine;

public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 버전 체크
    public IEnumerator coBootVersion(Action<int, string> cb)
    {
        // Sends this client's version and reads back the version the server accepts. cb gets the
        // version state: 0 when they are the same, 2 when this client is newer (a build the server
        // does not list yet), 1 when it is older (an update is needed), -1 when the check fails (an
        // error code, no reply or an unreadable version); err says why for 1 and -1. The caller
        // shows err and goes back to the title, so no retry box is shown here. On maintenance cb
        // is not called.
        string url = "boot/version";
        if (!CheckInternetReachability(coBootVersion(cb)))
            yield break;

        DkWebJSON<apiBootVersion, RDBootVersion> web = new DkWebJSON<apiBootVersion, RDBootVersion>();
        web.AddField("version", Setting.instance.GameClientVersion);
        web.AddField("platform", "android");
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                Debug.LogError(SB.Str("code:", web.rp.code, " ", web.rp.message));
                if (cb != null) cb(-1, web.rp.message);
                yield break;
            }

            // The client is the android build (the CDN path in ResourceManager says the same), so
            // it reads the android version.
            string serverVersion = web.rp.body.data.android;
            Version client;
            Version server;
            if (!Version.TryParse(Setting.instance.GameClientVersion, out client) || !Version.TryParse(serverVersion, out server))
            {
                if (cb != null) cb(-1, SB.Str("Ver. ", serverVersion));
                yield break;
            }

            int compare = client.CompareTo(server);
            if (compare == 0)
            {
                if (cb != null) cb(0, string.Empty);
            }
            else if (compare > 0)
            {
                if (cb != null) cb(2, string.Empty);
            }
            else
            {
                if (cb != null) cb(1, SB.Str("Ver. ", Setting.instance.GameClientVersion, " -> Ver. ", serverVersion));
            }
        }
        else
        {
            Debug.LogError(SB.Str("error:", url, " ", web.GlobalErrorMsg));
            if (cb != null) cb(-1, web.GlobalErrorMsg);
        }
    }
}
