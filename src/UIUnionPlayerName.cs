
/*
 * Shows a name label with optional mark and rank icons that follows a game object. Set fills the
 * label and picks each icon's toggle state from its enum. SetTarget stores the target and, when it
 * is not null, projects its world position into UI space.
 */
using UnityEngine;


public class UIUnionPlayerName : MonoBehaviour
{
  [SerializeField]
  public UILabel labelName;
  [SerializeField]
  public UISprite sprBG;
  [SerializeField]
  public UIStateToggle toggleRank;
  [SerializeField]
  public UIStateToggle toggleMark;

  private GameObject targetObject;

  public enum Icon_Mark
  {
    master,
    officer,
    quest,
    none
  }

  public enum Icon_Rank
  {
    first,
    second,
    third,
    fourth,
    none
  }

  public void Set(string lvname, Icon_Mark iconMark, Icon_Rank iconRank)
  {
    this.labelName.text = lvname;

    if (iconMark != Icon_Mark.none)
    {
      toggleMark.SetActive(true);
      // The enum order gives the toggle state index: master is 0, officer 1 and quest 2. A value
      // of none hides the icon instead.
      this.toggleMark.SetToggleState((int)iconMark);
    }
    else
    {
      this.toggleMark.gameObject.SetActive(false);
    }

    if (iconRank != Icon_Rank.none)
    {
      this.toggleRank.SetActive(true);
      this.toggleRank.SetToggleState((int)iconRank);
    }
    else
    {
      this.toggleRank.gameObject.SetActive(false);
    }
  }

  void UpdatePosition()
  {
    if (targetObject != null)
    {
      this.transform.position = GlobalUtils.WorldPositionToUI(targetObject.transform.position, Camera.main, MonoStaticUI<UIMainRoot>.Instance.UICamera);
      // Moves the projected point 40 units right and 70 units up in local space.
      this.transform.localPosition += new Vector3(40f, 70f, 0f);
    }
  }

  public void SetTarget(GameObject gameObject)
  {
    targetObject = gameObject;

    if (targetObject != null)
    {
      UpdatePosition();
    }
  }
}
