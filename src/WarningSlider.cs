/*
 * Swaps a UISlider's foreground between a normal sprite and a warning sprite depending on its
 * value. The check runs on every change, on Awake and on enable.
 */
using UnityEngine;

public class WarningSlider : MonoBehaviour
{
    [SerializeField]
    private UISprite normalSlider;

    [SerializeField]
    private UISprite warningSlider;

    private UISlider slider;
    [System.NonSerialized]
    public float WarningValue = 0.3f;

    private void Awake()
    {
        slider = GetComponent<UISlider>();

        if (slider != null)
        {
            EventDelegate.Add(slider.onChange, OnSliderChange);
            OnSliderChange();
        }
        else
        {
            this.enabled = false;
        }
    }

    public void OnEnable()
    {
        OnSliderChange();
    }

    private void OnSliderChange()
    {
        // At or below WarningValue, for example 0.3 with the default, the warning sprite is shown
        // and becomes the foreground.
        bool warning = slider.value <= WarningValue;

        warningSlider.gameObject.SetActive(warning);
        normalSlider.gameObject.SetActive(!warning);
        slider.foregroundWidget = warning ? warningSlider : normalSlider;
    }
}
