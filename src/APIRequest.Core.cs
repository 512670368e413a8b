using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The part of APIRequest that every request coroutine shares: the reachability check, the
/// maintenance check, the two error reports and the generic request.
/// </summary>
public partial class APIRequest : MonoSingleton<APIRequest>
{
    /// <summary>
    /// The reply read by RequestAsync: the "result" envelope over the payload T.
    /// </summary>
    private class apiRequestAsync<T>
    {
        public ResponseDefault<T> result;
    }

    /// <summary>
    /// False when the device has no network; the error box then offers to start retry.
    /// </summary>
    public bool CheckInternetReachability(IEnumerator retry)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
            return true;

        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("word_error"), SystemString.Get("msg_no_network"),
            SystemString.Get("word_retry"), () => StartCoroutine(retry), false);
        return false;
    }

    /// <summary>
    /// Returns GetResponseError.Type.ErrorMaintenance (1) when the reply is a maintenance notice,
    /// after showing the maintenance popup; otherwise 0.
    /// </summary>
    public int CheckMaintenance(ResponseHeader rp)
    {
        bool isMaintenance = rp.code == (int)RESPONSE_CODE.Maintenance;
        MonoSingleton<GlobalGameDataProcess>.Instance.IsMaintenance = isMaintenance;
        if (!isMaintenance)
            return GetResponseError.Type.None;

        UIPopup_Maintenance popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Maintenance>(PopupType.Maintenance, true, false);
        if (popup != null)
            popup.Set(rp.maintenance ?? new Mainternance());
        return GetResponseError.Type.ErrorMaintenance;
    }

    /// <summary>
    /// Transport or parse failure: shows msg and offers to start retry. Local data is left as it is.
    /// </summary>
    public void OnError(string url, string msg, IEnumerator retry)
    {
        Debug.LogError(SB.Str("error:", url, " ", msg));
        ShowErrorBox(msg, retry);
    }

    /// <summary>
    /// Error code from the server: shows the server_error text for the code, or the reply's message
    /// when the table has none, and offers to start retry. Local data is left as it is.
    /// </summary>
    public void OnError<T>(ResponseDefault<T> rp, IEnumerator retry)
    {
        Debug.LogError(SB.Str("code:", rp.code, " ", rp.message));
        server_errorRow row = Singleton<TableManager>.Instance.server_errorList.GetRow(rp.code);
        ShowErrorBox(row != null ? row.text : rp.message, retry);
    }

    private void ShowErrorBox(string msg, IEnumerator retry)
    {
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("word_error"), msg,
            SystemString.Get("word_retry"), SystemString.Get("word_cancel"), () => StartCoroutine(retry), null, false);
    }

    /// <summary>
    /// Sends one request without a coroutine of its own. fields alternates field name and value
    /// (null for none); with ViewTagType 1 they go out encrypted together. On success cb gets the
    /// reply body; on an error or maintenance it is not called. encryptData is passed to Parse.
    /// </summary>
    public IEnumerator RequestAsync<T>(string url, object[] fields, Action<T> cb, bool encryptData = false)
    {
        if (!CheckInternetReachability(RequestAsync(url, fields, cb, encryptData)))
            yield break;

        DkWebJSON<apiRequestAsync<T>, ResponseDefault<T>> web = new DkWebJSON<apiRequestAsync<T>, ResponseDefault<T>>();
        if (fields != null)
        {
            for (int i = 0; i + 1 < fields.Length; i += 2)
                web.AddField(fields[i].ToString(), fields[i + 1]);
        }
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, false, encryptData));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != (int)RESPONSE_CODE.OK)
                OnError<T>(web.rp, RequestAsync(url, fields, cb, encryptData));

            if (web.rp.code == (int)RESPONSE_CODE.OK && web.rp.contents != null)
                MonoSingleton<ContentsDataProcess>.Instance.SetContentUnlockData(web.rp.contents);
            if (web.rp.code == (int)RESPONSE_CODE.OK && cb != null)
                cb(web.rp.body);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, RequestAsync(url, fields, cb, encryptData));
        }
    }

    /// <summary>
    /// Back to the title: scene 1 tears everything down and starts again.
    /// </summary>
    public void OnClickTitle()
    {
        SceneManager.LoadScene(1);
    }
}
