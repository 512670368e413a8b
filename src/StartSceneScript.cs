/*
 * Boots the title scene. Awake resets the time scale and turns off screen sleep and logging. Start
 * runs an optional version check and shows either the title popup or an error box. It then
 * initializes the screen, account and sound systems in that order and starts Adjust tracking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;


public class StartSceneScript : MonoStaticUI<StartSceneScript>
{
  public UIPopup_TitleTop popup_title;

  public GameObject CameraObject;
  public Camera MainCamera;

  protected override void Awake()
  {
    base.Awake();
    Time.timeScale = 1.0f;

    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    // NOTE: 로그찍는 양이 너무 많아서 해제
    Debug.logger.logEnabled = false;
  }

  IEnumerator Start()
  {
    int versionCheck = 0;
    string strErr = string.Empty;

    // When the setting flag is true the request is skipped, so versionCheck stays 0 and the title
    // popup is shown as if the check passed.
    if (false == Setting.instance.isCheckVersion)
      yield return MonoSingleton<APIRequest>.Instance.coBootVersion((int ret, string err) =>
      {
        versionCheck = ret;
        strErr = err;
      });

    if (0 == versionCheck || 2 == versionCheck)
    {
      UIPopup_TitleTop popup_title = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TitleTop>(PopupType.TitleTop, false, false);
      if (popup_title != null)
      {
        popup_title.SetVersionState(versionCheck);
      }
    }
    else
    {
      // Any other result, such as 1, shows the error text with OnClickTitle passed as the
      // callback, and startup still continues below.
      MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Version Check Error\n" + strErr, MonoSingleton<APIRequest>.Instance.OnClickTitle, false);
    }

    yield return new WaitForEndOfFrame();

    MonoSingletonDontDestroyed<ScreenManager>.Instance.Initialize();   // MainCamera 와 에셋들이 모두 준비 된 후에 사용할 것.
    yield return new WaitForEndOfFrame();

    MonoSingleton<AccountManager>.Instance.Initialize();

    MonoSingletonDontDestroyed<SoundManager>.Instance.PlayResourceBGM("InternalSound/title", true);

    string         appToken    = "YOUR_ADJUST_APP_TOKEN";
    AdjustConfig   config      = new AdjustConfig(appToken, AdjustEnvironment.Production, true);
                   config.setLogLevel(AdjustLogLevel.Verbose);
                   Adjust.start(config);
  }
}
