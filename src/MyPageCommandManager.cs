/*
 * Starts the "Opening" text popup load as a coroutine on this singleton.
 */
using UnityEngine;

public class MyPageCommandManager : MonoSingleton<MyPageCommandManager>
{
    public void AddCommand()
    {
        StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("Opening", null, null));
    }
}
