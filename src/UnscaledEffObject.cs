using UnityEngine;

/// <summary>
/// Advances every child particle system by unscaled time, so effects keep playing while
/// Time.timeScale is slowed or zero.
/// </summary>
public class UnscaledEffObject : MonoBehaviour
{
	ParticleSystem[] _particleSystem;

	void Start ()
	{
		_particleSystem = gameObject.transform.GetComponentsInChildren<ParticleSystem>();
	}
	
	void Update ()
	{
		for(int i = 0; i < _particleSystem.Length; i++)
		{
			_particleSystem[i].Simulate(Time.unscaledDeltaTime, false,false);
		}
	}
}
