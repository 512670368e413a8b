/*
 * Spins the attached object steadily around its own z-axis each frame.
 */
using UnityEngine;

public class ObjectRotate : MonoBehaviour {
	[SerializeField]
	private float speed = 1f;

	void Update () {
		// Scaling by frame time makes speed degrees per second, so 1 turns one degree each second.
		transform.Rotate (Vector3.forward, Time.deltaTime * speed);
	}
} // class
