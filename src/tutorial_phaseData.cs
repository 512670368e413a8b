/*
 * Holds one tutorial phase with id, type and next_phase_id in Unity-serialized private fields;
 * nothing here resolves next_phase_id to another phase or checks it.
 */
using System;
using UnityEngine;

[Serializable]
public class tutorial_phaseData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private int	type;
	[SerializeField]
	private int	next_phase_id;

	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public int Type {
		get {
			return this.type;
		}
		set {
			this.type = value;
		}
	}
	public int NextPhaseId {
		get {
			return this.next_phase_id;
		}
		set {
			this.next_phase_id = value;
		}
	}

}
