using System;
using UnityEngine;

/// <summary>
/// The id of this device: made once and kept on the device.
/// </summary>
public class GetDeviceID : MonoSingletonDontDestroyed<GetDeviceID>
{
	private const string Key = "device_id";

	public string DeviceID { get; private set; }

	public void Init()
	{
		DeviceID = PlayerPrefs.GetString(Key, string.Empty);
		if (string.IsNullOrEmpty(DeviceID))
		{
			DeviceID = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(Key, DeviceID);
			PlayerPrefs.Save();
		}
	}
}
