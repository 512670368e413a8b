/*
 * Sets a random playback speed at Start for each of 23 inspector-assigned animations, so the
 * copies of the same clip run out of step with each other.
 */
using UnityEngine;

public class MyPage02Move : MonoBehaviour
{
	/// <summary>
	/// Each field must be assigned and hold a state named pos. A missing one throws in Start, and
	/// the fields after it keep their default speed.
	/// </summary>
	public Animation 	updown_001;
	public Animation 	updown_002;
	public Animation 	updown_003;
	public Animation 	updown_004;
	public Animation 	updown_005;
	public Animation 	updown_006;
	public Animation 	updown_007;
	public Animation 	updown_008;
	public Animation 	updown_009;
	public Animation 	updown_010;
	public Animation 	updown_011;
	public Animation 	updown_012;
	public Animation 	updown_013;
	public Animation 	updown_014;
	public Animation 	updown_015;
	public Animation 	updown_016;
	public Animation 	updown_017;
	public Animation 	updown_018;
	public Animation 	updown_019;
	public Animation 	updown_020;
	public Animation 	updown_021;
	public Animation 	updown_022;
	public Animation 	updown_023;

	private void Start() 
	{
		// normalizedSpeed counts full passes of the clip per second, whatever the clip's length.
		// Random.Range with floats may return either end, so each pass takes between 1/0.6 ≈ 1.67
		// s and 1/0.25 = 4 s. For example, 0.5 gives one pass every 2 s. Each animation draws its
		// own value once per Start.
		updown_001["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_002["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_003["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_004["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_005["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_006["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_007["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_008["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_009["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_010["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_011["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_012["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_013["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_014["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_015["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_016["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_017["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_018["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_019["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_020["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_021["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_022["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
		updown_023["pos"].normalizedSpeed = Random.Range (0.25f,0.6f);
	}
}
