/*
 * Sets a role icon from a sprite name.
 */
using UnityEngine;

public class RoleIcon : MonoBehaviour
{
	public UISprite sprIcon;

	private void Awake()
	{
	}

	public void Set(int id)
	{
	}

	public void Set(string filename)
	{
		sprIcon.spriteName = filename;
	}
}
