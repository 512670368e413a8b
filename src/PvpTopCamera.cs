/*
 * Turns this object about its local up axis at 0.7 degrees per second, but only once Start has
 * found a child Camera.
 */
using UnityEngine;

public class PvpTopCamera : MonoBehaviour {
	Camera cam;

	void Start(){
		cam = gameObject.GetComponentInChildren<Camera> ();
	}

	void Update(){
		if (cam != null) {
			gameObject.transform.Rotate (Vector3.up, Time.deltaTime * 0.7f);
		}
	}
}
