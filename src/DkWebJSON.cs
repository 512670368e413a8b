using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One API request. Fields are collected with AddField (plain form, ViewTagType 0) or AddEncrypt /
/// MakeEncrypt (one encrypted field, ViewTagType 1), Parse posts them to
/// Setting.instance.m_WebServerAddr + url and reads the reply into TApi, whose "result" envelope
/// becomes rp. On a transport or parse failure rp stays null and GlobalErrorMsg tells why.
/// </summary>
public class DkWebJSON<TApi, TRD> where TRD : class
{
	/// <summary>
	/// Form field that carries the encrypted request JSON.
	/// </summary>
	public const string EncryptField = "data";

	public TRD rp;
	public string GlobalErrorMsg = string.Empty;

	private List<KeyValuePair<string, object>> m_listField = new List<KeyValuePair<string, object>>();
	private string m_strEncrypt;

	public void AddField(string fieldName, object value)
	{
		m_listField.Add(new KeyValuePair<string, object>(fieldName, value));
	}

	/// <summary>
	/// json is the whole request object; it goes out encrypted in the one field EncryptField.
	/// </summary>
	public void AddEncrypt(string json)
	{
		m_strEncrypt = DkCrypto.Encrypt(json);
	}

	/// <summary>
	/// Turns the fields added so far into one JSON object and sends that encrypted instead.
	/// </summary>
	public void MakeEncrypt()
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		for (int i = 0; i < m_listField.Count; i++)
		{
			writer.WritePropertyName(m_listField[i].Key);
			JsonMapper.ToJson(m_listField[i].Value, writer);
		}
		writer.WriteObjectEnd();
		m_listField.Clear();
		AddEncrypt(writer.ToString());
	}

	/// <summary>
	/// isGet sends a GET without the fields. With encryptData an EncryptedData reply
	/// ({"encrypted":1,"result":"Base64"}) is decrypted before it is read; a plain reply is read as
	/// it is.
	/// </summary>
	public IEnumerator Parse(string url, bool isGet = false, bool encryptData = false)
	{
		rp = null;
		GlobalErrorMsg = string.Empty;

		string fullUrl = Setting.instance.m_WebServerAddr + url;
		UnityWebRequest request;
		if (isGet)
		{
			request = UnityWebRequest.Get(fullUrl);
		}
		else
		{
			WWWForm form = new WWWForm();
			if (m_strEncrypt != null)
				form.AddField(EncryptField, m_strEncrypt);
			for (int i = 0; i < m_listField.Count; i++)
				form.AddField(m_listField[i].Key, Convert.ToString(m_listField[i].Value, CultureInfo.InvariantCulture));
			request = UnityWebRequest.Post(fullUrl, form);
		}

		string text;
		using (request)
		{
			// The session cookie, kept as name=value, goes with every request.
			if (Setting.instance.Cookie_id.Length > 0)
				request.SetRequestHeader("Cookie", Setting.instance.Cookie_id);

			request.Send();
			while (!request.isDone)
				yield return null;

			if (request.error != null)
			{
				GlobalErrorMsg = request.error;
				Debug.LogError(url + " : " + GlobalErrorMsg);
				yield break;
			}

			string cookie = request.GetResponseHeader("Set-Cookie");
			if (!string.IsNullOrEmpty(cookie))
				Setting.instance.Cookie_id = cookie.Split(';')[0];

			text = request.downloadHandler.text;
		}

		try
		{
			if (encryptData)
			{
				JsonData json = JsonMapper.ToObject(text);
				if (json.IsObject && json.ContainsKey("encrypted"))
				{
					EncryptedData enc = JsonMapper.ToObject<EncryptedData>(text);
					if (enc.encrypted == 1)
						text = DkCrypto.Decrypt(enc.result);
				}
			}

			TApi api = JsonMapper.ToObject<TApi>(text);
			rp = typeof(TApi).GetField("result").GetValue(api) as TRD;
			if (rp == null)
				GlobalErrorMsg = "no result in reply";
		}
		catch (Exception e)
		{
			rp = null;
			GlobalErrorMsg = e.Message;
		}

		if (rp == null)
			Debug.LogError(url + " : " + GlobalErrorMsg);
	}
}
