/*
 * Base for screens, with enter, exit, pop and loading hooks that do nothing by default.
 */
using UnityEngine;
using System.Collections;

public abstract class ScreenBase : MonoBehaviour
{
	public virtual void OnEnter() { }
	public virtual void OnExit() { }
	public virtual IEnumerator OnLoading() { yield return true; }
	public virtual void OnPop() { }
}
