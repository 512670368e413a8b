/*
 * Extension helpers for NGUI widgets that act on the widget's GameObject: adding or replacing
 * click and press handlers on its UIEventListener, toggling activity, enabling buttons, and
 * attaching click sounds. Every method first tests the component with Unity's bool conversion, so
 * null or destroyed targets are silently skipped. Sound helpers add named static handlers, and
 * each first removes the three known sound handlers by delegate equality, so a later sound call
 * replaces an earlier one instead of stacking.
 */
using UnityEngine;

public static class NGUIExtensions
{
	#region AddEventOnClick
	/// <summary>
	/// Adds eve to the existing click chain, so calling twice with the same handler fires it twice
	/// per click; UIEventListener.Get attaches a listener to the object when it has none.
	/// </summary>
	public static void AddEventOnClick(this UISprite obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onClick += eve;
	}
	public static void AddEventOnClick(this UIButton obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick += eve;
	}
	public static void AddEventOnClick(this UILabel obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick += eve;
	}

	public static void AddEventOnClick(this UIWidget obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick += eve;
	}

	public static void AddEventOnClick(this UIToggle obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onClick += eve;
	}

	public static void AddEventOnClick(this UIImageButton obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick += eve;
	}
	#endregion

	#region SetEventOnClick
	/// <summary>
	/// Assigns instead of adding, discarding every earlier click handler, including a sound added
	/// by SoundOK, SoundCancel or SoundTab; passing null clears clicks entirely.
	/// </summary>
	public static void SetEventOnClick(this UISprite obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	public static void SetEventOnClick(this UIButton obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	public static void SetEventOnClick(this UILabel obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	
	public static void SetEventOnClick(this UIWidget obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	
	public static void SetEventOnClick(this UIToggle obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	
	public static void SetEventOnClick(this UIImageButton obj, UIEventListener.VoidDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onClick = eve;
	}
	#endregion

	#region AddEventOnPress
	/// <summary>
	/// Press handlers get the object and a bool state, which NGUI passes as true on press and false
	/// on release.
	/// </summary>
	public static void AddEventOnPress(this UISprite obj, UIEventListener.BoolDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onPress += eve;
	}
	public static void AddEventOnPress(this UIButton obj, UIEventListener.BoolDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onPress += eve;
	}
	public static void AddEventOnPress(this UILabel obj, UIEventListener.BoolDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onPress += eve;
	}
	public static void AddEventOnPress(this UIWidget obj, UIEventListener.BoolDelegate eve)
	{
		if(!obj) return;

		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;

		listener.onPress += eve;
	}
	public static void AddEventOnPress(this UIToggle obj, UIEventListener.BoolDelegate eve)
	{
		if(!obj) return;
		
		UIEventListener listener = UIEventListener.Get(obj.gameObject);
		if(!listener) return;
		
		listener.onPress += eve;
	}
	#endregion

	#region Setactivve
	/// <summary>
	/// Sets the active state of the whole GameObject, so its children and other components are
	/// switched along with the widget.
	/// </summary>
	public static void SetActive(this UISprite obj, bool tf)
	{
		if(!obj) return;
		
		obj.gameObject.SetActive(tf);
	}
	public static void SetActive(this UIButton obj, bool tf)
	{
		if(!obj) return;
		
		obj.gameObject.SetActive(tf);
	}
	public static void SetActive(this UILabel obj, bool tf)
	{
		if(!obj) return;
		
		obj.gameObject.SetActive(tf);
	}
	public static void SetActive(this UIWidget obj, bool tf)
	{
		if(!obj) return;
		
		obj.gameObject.SetActive(tf);
	}
	public static void SetActive(this UIToggle obj, bool tf)
	{
		if(!obj) return;
		
		obj.gameObject.SetActive(tf);
	}
	#endregion

	#region Sound
	/// <summary>
	/// Removing first means switching a button from SoundCancel to SoundOK leaves one sound, and
	/// repeated SoundOK calls do not play the sound twice.
	/// </summary>
	public static void SoundOK(this UIButton obj)
	{
		if(!obj) return;

		RemoveSoundOKCancel(obj.gameObject);
		obj.AddEventOnClick(PlaySoundOK);
	}
	public static void SoundOK(this UIToggle obj)
	{
		if(!obj) return;
		
		RemoveSoundOKCancel(obj.gameObject);
		obj.AddEventOnClick(PlaySoundOK);
	}
	public static void SoundOK(this UIWidget obj)
	{
		if(!obj) return;

		RemoveSoundOKCancel(obj.gameObject);
		obj.AddEventOnClick(PlaySoundOK);
	}

	/// <summary>
	/// Static method with the VoidDelegate signature, so a fresh delegate over it compares equal to
	/// the one added earlier and can be removed; the clicked object is unused.
	/// </summary>
	public static void PlaySoundOK(GameObject go)
	{
		SoundManager.Instance.Play("click_ok", 0f);
	}

	public static void SoundCancel(this UIButton obj)
	{
		if(!obj) return;
		
		RemoveSoundOKCancel(obj.gameObject);
		obj.AddEventOnClick(PlaySoundCancel);
	}

	public static void PlaySoundCancel(GameObject go)
	{
		SoundManager.Instance.Play("cancel", 0f);
	}

	/// <summary>
	/// The tab sound uses the same removal step, so it also replaces an OK or Cancel sound on the
	/// toggle.
	/// </summary>
	public static void SoundTab(this UIToggle obj)
	{
		if(!obj) return;
		
		RemoveSoundOKCancel(obj.gameObject);
		obj.AddEventOnClick(PlaySoundTab);
	}
	
	public static void PlaySoundTab(GameObject go)
	{
		SoundManager.Instance.Play("select_tab", 0f);
	}

	/// <summary>
	/// Delegate.Remove matches by method and target, so a new delegate over each static method
	/// finds the earlier one; it removes only the last match and returns null once the chain is
	/// empty.
	/// </summary>
	public static void RemoveSoundOKCancel(GameObject obj)
	{
		UIEventListener listener = UIEventListener.Get(obj);
		if(!listener) return;

		listener.onClick = System.Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(PlaySoundOK)) as UIEventListener.VoidDelegate;
		listener.onClick = System.Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(PlaySoundCancel)) as UIEventListener.VoidDelegate;
		listener.onClick = System.Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(PlaySoundTab)) as UIEventListener.VoidDelegate;
	}

	/// <summary>
	/// Drops only the three sound handlers and leaves all other click handlers in place.
	/// </summary>
	public static void RemoveButtonSound(this UIButton obj)
	{
		if(!obj) return;

		RemoveSoundOKCancel(obj.gameObject);
	}

	public static void RemoveButtonSound(this UIToggle obj)
	{
		if(!obj) return;
		
		RemoveSoundOKCancel(obj.gameObject);
	}
	#endregion

	/// <summary>
	/// Keeps the look in step with interactivity: disabling sets Grayscale on a UISprite found on
	/// tweenTarget, and enabling clears it; without tweenTarget or that sprite, only isEnabled
	/// changes.
	/// </summary>
	public static void SetEnable(this UIButton btn, bool tf)
	{
		if(!btn)return;

		btn.isEnabled = tf;
		if(btn.tweenTarget != null)
		{
			UISprite sp = btn.tweenTarget.GetComponent<UISprite>();
			if(sp != null)
			{
				sp.Grayscale = !tf;
			}
		}
	}
}
