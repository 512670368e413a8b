/*
 * Battle pause popup that edits three volume settings and lets the player resume or retreat. Awake
 * wires every button and slider callback once, and Set fills the labels and seeds the sliders from
 * AccountManager, so Set must run before the sliders show real values. Both the sliders and the
 * plus/minus buttons write back through the same three finish handlers, keeping AccountManager in
 * step with what is shown. Close and restart clear BattleManager.Pause, while retreat hands off to
 * the retreat popup and leaves Pause untouched.
 */
#region

using UnityEngine;

#endregion

public class UIPopup_BattlePause : UIPopup {
    [SerializeField]
    private UIButton[] m_btnBgmVolume;
    [SerializeField]
    private UILabel m_labelOption_01;

    [SerializeField]
    private UILabel m_labelOption_02;

    [SerializeField]
    private UILabel m_labelOption_03;

    [SerializeField]
    private UIButton m_btnPlay;
    [SerializeField]
    private UILabel m_labelPlay;

    [SerializeField]
    private UIButton m_btnRetreat;
    [SerializeField]
    private UILabel m_labelRetreat;
    [SerializeField]
    private UIButton[] m_btnSeVolume;
    [SerializeField]
    private UISlider m_sliderOption_01;

    [SerializeField]
    private UISlider m_sliderOption_02;

    [SerializeField]
    private UISlider m_sliderOption_03;
    [SerializeField]
    private UIButton[] m_btnVoiceVolume;

    [SerializeField]
    private UIButton m_btnClose;

    [SerializeField]
    private UILabel m_labelTitle;

    /// <summary>
    /// In each volume array, index 0 is the plus button and index 1 the minus button. Each array
    /// needs at least two entries or Awake throws.
    /// </summary>
    private void Awake() {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnRetreat, EventRetreat);
        NGUIExtensions.SetEventOnClick(m_btnPlay, EventPlay);
        NGUIExtensions.SetEventOnClick(m_btnBgmVolume[0], OnPlusBGMBtn);
        NGUIExtensions.SetEventOnClick(m_btnBgmVolume[1], OnMinusBGMBtn);
        NGUIExtensions.SetEventOnClick(m_btnSeVolume[0], OnPlusSEBtn);
        NGUIExtensions.SetEventOnClick(m_btnSeVolume[1], OnMinusSEBtn);
        NGUIExtensions.SetEventOnClick(m_btnVoiceVolume[0], OnPlusVoiceBtn);
        NGUIExtensions.SetEventOnClick(m_btnVoiceVolume[1], OnMinusVoiceBtn);

        // Volume is stored only when a drag ends, so one gesture gives one update rather than one
        // per frame.
        m_sliderOption_01.onDragFinished = onSliderOptionFinish_01;
        m_sliderOption_02.onDragFinished = onSliderOptionFinish_02;
        m_sliderOption_03.onDragFinished = onSliderOptionFinish_03;

        // The close button's sound is set after the shared UI sound setup for the whole popup.
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(m_btnClose);

    }
    /// <summary>
    /// The BGM label is a fixed string, while the other texts are looked up by key.
    /// </summary>
    public void Set() {
        m_labelTitle.text = SystemString.Get("word_pause");
        m_labelOption_01.text = "BGM";
        m_labelOption_02.text = SystemString.Get("word_effect_sound");
        m_labelOption_03.text = SystemString.Get("word_talk_sound");
        m_labelRetreat.text = SystemString.Get("word_retreat");
        m_labelPlay.text = SystemString.Get("word_restart");

        m_sliderOption_01.value = MonoSingleton<AccountManager>.Instance.fBGM_Volume;
        m_sliderOption_02.value = MonoSingleton<AccountManager>.Instance.fEff_Volume;
        m_sliderOption_03.value = MonoSingleton<AccountManager>.Instance.fTalk_Volume;
    }
    /// <summary>
    /// Also called by the BGM buttons, so a button step is stored the same way as a finished drag.
    /// </summary>
    private void onSliderOptionFinish_01() {
        MonoSingleton<AccountManager>.Instance.setBGM_Volume(m_sliderOption_01.value);
    }
    private void onSliderOptionFinish_02() {
        MonoSingleton<AccountManager>.Instance.setEff_Volume(m_sliderOption_02.value);
    }
    private void onSliderOptionFinish_03() {
        MonoSingleton<AccountManager>.Instance.setTalk_Volume(m_sliderOption_03.value);
    }

    /// <summary>
    /// Steps by 0.1 and clamps at 1. For example, 0.95 becomes 1.05 and is clamped to 1. The result
    /// is stored at once.
    /// </summary>
    private void OnPlusBGMBtn(GameObject _go) {
        float val = m_sliderOption_01.value + 0.1f;
        if (val >= 1) {
            val = 1;
        }

        m_sliderOption_01.value = val;
        onSliderOptionFinish_01();
    }

    private void OnMinusBGMBtn(GameObject _go) {
        // Steps down by 0.1 and clamps at 0. For example, 0.05 becomes -0.05 and is clamped to 0.
        float val = m_sliderOption_01.value - 0.1f;
        if (val <= 0) {
            val = 0;
        }

        m_sliderOption_01.value = val;
        onSliderOptionFinish_01();
    }

    /// <summary>
    /// Same step and clamp as the BGM buttons, applied to the effect slider.
    /// </summary>
    private void OnPlusSEBtn(GameObject _go) {
 
        float val = m_sliderOption_02.value + 0.1f;
        if (val >= 1) {
            val = 1;
        }

        m_sliderOption_02.value = val;
        onSliderOptionFinish_02();
    }

    private void OnMinusSEBtn(GameObject _go) {
        float val = m_sliderOption_02.value - 0.1f;
        if (val <= 0) {
            val = 0;
        }

        m_sliderOption_02.value = val;
        onSliderOptionFinish_02();
    }

    /// <summary>
    /// Same step and clamp as the BGM buttons, applied to the talk slider.
    /// </summary>
    private void OnPlusVoiceBtn(GameObject _go) {

        float val = m_sliderOption_03.value + 0.1f;
        if (val >= 1) {
            val = 1;
        }

        m_sliderOption_03.value = val;
        onSliderOptionFinish_03();
    }

    private void OnMinusVoiceBtn(GameObject _go) {
        float val = m_sliderOption_03.value - 0.1f;
        if (val <= 0) {
            val = 0;
        }

        m_sliderOption_03.value = val;
        onSliderOptionFinish_03();
    }

    /// <summary>
    /// Unpauses the battle before closing the popup, so closing resumes play just as restart does.
    /// </summary>
    private void EventClose(GameObject _go) {
        MonoSingleton<BattleManager>.Instance.Pause = false;
        ClosePopup(false);
    }
    private void EventRetreat(GameObject _go) {
        // The battle mode is passed to the retreat popup. This popup closes even when ShowPopup
        // returns null, and the battle stays paused.
        UIPopup_BattleRetreat retreat = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BattleRetreat>(PopupType.BattleRetreat, true, false);
        if (retreat != null) {
            retreat.Set(BattleManager.BattleMode);
        }
        ClosePopup(false);
    }

    private void EventPlay(GameObject _go) {
        MonoSingleton<BattleManager>.Instance.Pause = false;
        ClosePopup(false);
    }

}
