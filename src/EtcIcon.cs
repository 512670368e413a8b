using UnityEngine;

public class EtcIcon : MonoBehaviour {
	public UISprite sprImg;

	public UILabel labelCount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Icon loads asynchronously, so the count label updates before the sprite appears.
	/// </summary>
	public void Set(string iconname, int count){
		StartCoroutine(ItemIconManager.SetEtcItemIconAsync(sprImg, iconname));

		// The count is shown as a bare number.
		labelCount.text = SB.Str(count);
	}
}
