/*
 * Moves every object in Obj along world x forever, each at its own random speed of 5 to 11 units
 * per second chosen once when the coroutine starts.
 */
using UnityEngine;
using System.Collections;

public class MyPageCloudMove : MonoBehaviour
{
	public GameObject[] 		Obj;

	private float[]				speedObj;
	
	private WaitForSeconds		wait = new WaitForSeconds(0.01f);

	private void Start()
	{
		speedObj = new float[Obj.Length];

		StartCoroutine(coMove());
	}

	private IEnumerator coMove()
	{
		for (int i = 0; i < Obj.Length; ++i)
			speedObj[i] = Random.Range(5f, 11f);

		Vector3 originoffset = new Vector3(Time.deltaTime, 0f, 0f);
		
		Vector3 deltaOffset = new Vector3();
		
		while (true)
		{
			yield return wait;
			
			// Each step scales the last frame's deltaTime, not the 0.01 s wait, so speed 8 with a
			// 0.02 s frame moves 0.16 units.
			originoffset.x = Time.deltaTime;
			
			for (int i = 0; i < Obj.Length; ++i)
			{
				deltaOffset = originoffset;
				
				deltaOffset.x = deltaOffset.x * speedObj[i];
				
				Obj[i].transform.position += deltaOffset;
			}
		}
	}
}
