using UnityEngine;

public class FacilityIcon : MonoBehaviour 
{
	public UITexture texImg;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Texture is loaded asynchronously and assigned in the callback, so a slow earlier load could
	/// finish after a later one.
	/// </summary>
	public void Set(string iconname)
	{
		StartCoroutine(MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>(iconname, delegate(Texture x){			
			texImg.mainTexture = x;
		}));
	}
}
