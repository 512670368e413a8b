// Stand-in for NGUI's UIEventTrigger: event lists run by the click and press messages.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>
	/// The trigger whose list is running.
	/// </summary>
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();

	public void OnClick()
	{
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}

	/// <summary>
	/// onPress runs when the press begins.
	/// </summary>
	public void OnPress(bool pressed)
	{
		if (!pressed) return;
		current = this;
		EventDelegate.Execute(onPress);
		current = null;
	}
}
