/*
 * Draws an on-screen button that, when pressed, starts one coroutine per material on this object's
 * child renderers; each reads the material's _RimColor, then repeatedly sets it to a grey lerped
 * from 1 toward that color's red value by the progress GlobalUtils.ProcessDelta passes in over one
 * second.
 */
using UnityEngine;
using System.Collections;

public class TestCharBlink : MonoBehaviour 
{

	void OnGUI()
	{
		if( GUI.Button(new Rect(0f, 0f, 100f, 100f), "dd") )
		{
			Renderer[] renderers = transform.gameObject.GetComponentsInChildren<Renderer>();
			if(renderers != null)
			{
				foreach(Renderer renderer in renderers)
				{
					if(renderer.materials == null)
						continue;
					
					foreach(Material mat in renderer.materials)
					{
						if(null != mat && null != mat.shader)
						{
							StartCoroutine(coBlink(mat));
						}
					}
				}
			}
		}
	}

	IEnumerator coBlink(Material mat)
	{
		Debug.Log("start");
		Color destColor = mat.GetColor("_RimColor");
		yield return GlobalUtils.ProcessDelta(1f, (float x)=>{
			float percColor =  Mathf.Lerp(1f, destColor.r, x);
			mat.SetColor("_RimColor", new Color(percColor, percColor, percColor));
		}, null);


		Debug.Log("end");
	}
}
