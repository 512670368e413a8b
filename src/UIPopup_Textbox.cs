/*
 * Plays a text script as a visual-novel scene inside a popup. LoadFromFileAsync reads the script,
 * fills in text tags and runs ProcessPreloadScriptAsync, which asks the preloaders for asset paths
 * and loads them. It then runs ProcessScriptAsync, which shows plain lines through a typewriter
 * effect and sends bracketed lines to the command handlers in the functions table. Timed effects
 * go through RunAction into runningActions, and Update advances them each frame with a progress
 * value from 0 to 1. The isSkipping and AutoToggle states let the script advance without taps by
 * replaying the BackgroundEventTrigger press that every wait listens for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;

public class UIPopup_Textbox : UIPopup
{
	public UIButton FullScreenButton;
	public UIButton LogButton;
	public UIButton SettingButton;
	public UIToggle AutoToggle;
	public UIButton SkipButton;
	public UIButton MenuOnButton;
	public UIButton MenuOffButton;
	public UIEventTrigger FullscreenEventTrigger;
	public UIEventTrigger BackgroundEventTrigger;
	public GameObject BackgroundRoot;
	public GameObject InterfaceRoot;
	public GameObject MenuOnRoot;
	public GameObject MenuOffRoot;
	public UILabel NameLabel;
	public UILabel TextLabel;
	public UITexture BackgroundTexture;
	public UITexture PreviousBackgroundTexture;
	public UISprite BlackBackgroundSprite;
	public UISprite FadeSprite;
	public NGUIAdvancedTypewriter TextTypewriterEffect;

	/// <summary>
	/// Seconds of unscaled time Update counts down during a \f pause before auto mode presses on by
	/// itself.
	/// </summary>
	private static readonly float autoDelayTime = 3f;
	/// <summary>
	/// Tint for characters who are not highlighted; alpha stays 1 so the image dims but stays
	/// visible.
	/// </summary>
	private static readonly Color imageDarkColor = new Color(0.4f, 0.4f, 0.4f, 1f);
	private static readonly Color imageNormalColor = new Color(1f, 1f, 1f, 1f);
	private static readonly Vector3 flipScale = new Vector3(-1f, 1f, 1f);
	/// <summary>
	/// Depth of the front character; RefreshCharactersDepth gives list index i the depth 10 - i.
	/// </summary>
	private static readonly int characterMaxDepth = 10;
	/// <summary>
	/// Number of stage slots. A slot's x is 100 * (slot - 4), so slot 1 is at -300, slot 4 at 0 and
	/// slot 7 at 300.
	/// </summary>
	private static readonly int characterPositions = 7;
	private static readonly float characterMargin = 100f;
	/// <summary>
	/// The first argument of EFFECT is a zero-based index into this table.
	/// </summary>
	private static readonly string[] effectNames = new string[]
	{
		"ef_ui_Attendance_yellow_00",
		"ef_ui_Attendance_red_01",
		"ef_ui_Attendance_monster_02",
		"ef_ui_Damage_yellow_03",
		"ef_ui_Damage_monster_04",
		"ef_ui_Distance_yellow_05",
		"ef_ui_Magic_hit_yellow_06",
		"ef_ui_Continuous explosion_yellow_07",
		"ef_ui_Distance_magic_yellow_08",
		"ef_ui_Continuous magic_yellow_09",
		"ef_ui_boomb_area_magic_10",
		"ef_ui_heal_light_11",
		"ef_ui_magic_atk_range_12",
		"ef_ui_black_smoke_13",
		"ef_ui_Marble stone_14",
		"ef_ui_Special_zone_15",
	};

	/// <summary>
	/// Maps a command name to a function that yields the asset paths the command will need, so they
	/// load before the script runs; keys ignore case.
	/// </summary>
	private Dictionary<string, PreloadCoroutineDelegate> preloaders = new Dictionary<string, PreloadCoroutineDelegate>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Maps a command name to its runtime handler; keys ignore case, so "bg" and "BG" reach the
	/// same handler.
	/// </summary>
	private Dictionary<string, Action<string[]>> functions = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Characters in draw order: index 0 is in front and gets the highest depth.
	/// </summary>
	private List<CharacterData> characterDatas = new List<CharacterData>();
	/// <summary>
	/// Timed effects that are still running; Update advances them and CleanupRunningActions jumps
	/// each one to its end.
	/// </summary>
	private List<ActionData> runningActions = new List<ActionData>();
	/// <summary>
	/// Set only by LoadFromFileAsync so that Cleanup can stop the running script.
	/// </summary>
	private Coroutine runningCoroutine;
	private float autoTimer = 0f;
	/// <summary>
	/// True only while the script waits at a \f pause; Update's auto-advance timer works only then.
	/// </summary>
	private bool autoWaiting = false;
	/// <summary>
	/// While true, waits are passed over, RunAction jumps to the end state, and effect, blink and
	/// shake commands do nothing.
	/// </summary>
	private bool isSkipping = false;
	/// <summary>
	/// Set by WAIT and cleared by ProcessScriptAsync once the wait after that command ends.
	/// </summary>
	private bool waitingForActions = false;
	/// <summary>
	/// Character keys from CHR_ORDER that stay in front in this order, even after highlighting
	/// moves other characters forward.
	/// </summary>
	private string[] forceOrder = null;
	private Texture loadingTexture;

	/// <summary>
	/// Hooks the buttons to their handlers and fills both command tables, then calls Cleanup so the
	/// popup starts with no characters, text or background.
	/// </summary>
	void Awake()
	{
		EventDelegate.Add(FullScreenButton.onClick, OnClickFullScreenButton);
		EventDelegate.Add(FullscreenEventTrigger.onClick, OnClickExitFullScreenButton);
		EventDelegate.Add(LogButton.onClick, OnClickLogButton);
		EventDelegate.Add(SettingButton.onClick, OnClickSettingButton);
		EventDelegate.Add(SkipButton.onClick, OnClickSkipButton);
		EventDelegate.Add(MenuOnButton.onClick, OnClickMenuOnButton);
		EventDelegate.Add(MenuOffButton.onClick, OnClickMenuOffButton);

		// START and END are registered with a null handler, and ProcessScriptAsync skips null
		// handlers, so these commands do nothing.
		functions["START"] = null;
		functions["END"] = null;
		functions["CANCEL_SKIP"] = CommandCancelSkip;

		preloaders["BG"] = PreloadCommandBackground; functions["BG"] = CommandBackground;

		// A chained assignment, so both commands share one audio preloader.
		preloaders["BGM_PLAY"] = preloaders["SE_PLAY"] = PreloadCommandAudio;
		functions["BGM_PLAY"] = CommandMusicPlay;
		functions["BGM_STOP"] = CommandMusicStop;
		functions["BGM_PAUSE"] = CommandMusicPause;
		functions["BGM_RESUME"] = CommandMusicResume;
		functions["SE_PLAY"] = CommandSoundPlay;
		functions["SE_STOP"] = CommandSoundStop;

		preloaders["VOICE"] = PreloadCommandVoice; functions["VOICE"] = CommandVoicePlay;
		functions["VOICE_STOP"] = CommandVoiceStop;

		// Both register commands share one preloader and one handler, so NPCs and player
		// characters are built the same way.
		preloaders["CHR_REGISTER"] = preloaders["NPC_REGISTER"] = PreloadCommandCharacterRegister;
		functions["CHR_REGISTER"] = functions["NPC_REGISTER"] = CommandCharacterRegister;
		functions["CHR_DELETE"] = CommandCharacterDelete;
		functions["CHR_SHOW"] = CommandCharacterShow;
		functions["CHR_SET"] = CommandCharacterSet;
		functions["NAME"] = CommandName;
		functions["CHR_ACTION"] = CommandCharacterAction;
		functions["CHR_FACE"] = CommandCharacterFace;
		functions["CHR_ORDER"] = CommandCharacterOrder;

		functions["EFFECT"] = CommandEffect;

		functions["SCR_BLINK"] = CommandScreenBlink;
		functions["SCR_SHAKE"] = CommandScreenShake;
		functions["SCR_FADE_IN"] = CommandScreenFadeIn;
		functions["SCR_FADE_OUT"] = CommandScreenFadeOut;

		functions["WAIT"] = CommandWait;

		loadingTexture = Resources.Load<Texture>("Textures/black");

		Cleanup();
	}

	/// <summary>
	/// Each time the popup opens it begins with the menu folded.
	/// </summary>
	public override void OnEnter()
	{
		OnClickMenuOffButton();
	}

	public override void OnExit()
	{
		Cleanup();
	}

	/// <summary>
	/// Finish shows the whole current text at once, then the interface hides and a full-screen
	/// trigger appears; tapping it runs OnClickExitFullScreenButton to bring the interface back.
	/// </summary>
	void OnClickFullScreenButton()
	{
		TextTypewriterEffect.Finish();
		TextTypewriterEffect.enabled = false;
		InterfaceRoot.SetActive(false);
		FullscreenEventTrigger.gameObject.SetActive(true);
	}

	void OnClickExitFullScreenButton()
	{
		InterfaceRoot.SetActive(true);
		FullscreenEventTrigger.gameObject.SetActive(false);
	}

	void OnClickLogButton()
	{
		Debug.LogWarning("OnClickLogButton(): Not implemented", this);
	}

	void OnClickSettingButton()
	{
		Debug.LogWarning("OnClickSettingButton(): Not implemented", this);
	}

	/// <summary>
	/// Asks for confirmation first. In the callback, auto mode turns off, both menus hide, and
	/// firing onPress frees whatever wait the script coroutine is in, so skipping starts at once.
	/// </summary>
	void OnClickSkipButton()
	{
		UIPopupManager.Instance.ShowMsgBox(SystemString.Get("msg_skip_scenario"), () =>
		{
			AutoToggle.value = false;
			isSkipping = true;
			MenuOnRoot.SetActive(false);
			MenuOffRoot.SetActive(false);
			EventDelegate.Execute(BackgroundEventTrigger.onPress);
		}, false);
	}

	void OnClickCloseButton()
	{
		ClosePopup(forcequit: true);
	}

	void OnClickMenuOnButton()
	{
		MenuOnRoot.SetActive(true);
		MenuOffRoot.SetActive(false);
	}

	void OnClickMenuOffButton()
	{
		MenuOnRoot.SetActive(false);
		MenuOffRoot.SetActive(true);
	}

	/// <summary>
	/// Loads a script and preloads its assets without running it; the popup is shown with both
	/// roots hidden. An empty name, or a load that gives no text, does nothing.
	/// </summary>
	static public IEnumerator PreloadFromFileAsync(string scriptName)
	{
		if (string.IsNullOrEmpty(scriptName)) { yield break; }

		string script = null;
		yield return TransparentLoading.ProcessAsync(true, GlobalUtils.LoadDataTextAsync("Scripts/" + scriptName + ".txt", (x) => script = x));
		if (script != null)
		{
			UIPopup_Textbox textboxPopup = UIPopupManager.Instance.ShowPopup<UIPopup_Textbox>(PopupType.Textbox);

			// process text tags
			script = ReplaceIgnoreCase(script, "%(USER_NAME)", AccountManager.Instance.UserName);
			// Turns each yen sign into a backslash, so the text scanner in ProcessScriptAsync sees
			// it as an escape.
			script = ReplaceIgnoreCase(script, "¥", @"\");

			textboxPopup.BackgroundRoot.SetActive(false);
			textboxPopup.InterfaceRoot.SetActive(false);
			yield return TransparentLoading.ProcessAsync(true, textboxPopup.ProcessPreloadScriptAsync(script));
		}
	}

	/// <summary>
	/// Loads the named script, preloads its assets, then shows the scene and runs it. beginCallback
	/// runs just before the first line and endCallback after the coroutine returns. An empty name,
	/// or a load that gives no text, does nothing and neither callback runs.
	/// </summary>
	static public IEnumerator LoadFromFileAsync(string scriptName, Action beginCallback = null, Action endCallback = null)
	{
		if (string.IsNullOrEmpty(scriptName)) { yield break; }

		string script = null;
		yield return TransparentLoading.ProcessAsync(true, GlobalUtils.LoadDataTextAsync("Scripts/" + scriptName + ".txt", (x) => script = x));
		if (script != null)
		{
			UIPopup_Textbox textboxPopup = UIPopupManager.Instance.ShowPopup<UIPopup_Textbox>(PopupType.Textbox);

			// process text tags
			script = ReplaceIgnoreCase(script, "%(USER_NAME)", AccountManager.Instance.UserName);
			script = ReplaceIgnoreCase(script, "¥", @"\");

			textboxPopup.BackgroundRoot.SetActive(false);
			textboxPopup.InterfaceRoot.SetActive(false);
			yield return TransparentLoading.ProcessAsync(true, textboxPopup.ProcessPreloadScriptAsync(script));

			textboxPopup.BackgroundRoot.SetActive(true);
			textboxPopup.InterfaceRoot.SetActive(true);
			if (beginCallback != null) { beginCallback(); }

			// Stored so that Cleanup on popup exit can stop this script.
			textboxPopup.runningCoroutine = textboxPopup.StartCoroutine(textboxPopup.ProcessScriptAsync(script));
			yield return textboxPopup.runningCoroutine;

			if (endCallback != null) { endCallback(); }
		}
	}

	/// <summary>
	/// Closes the open textbox popup, if there is one, through the same force-quit path the script
	/// uses when it ends.
	/// </summary>
	static public void Terminate()
	{
		UIPopup_Textbox textboxPopup = UIPopupManager.Instance.GetPopup<UIPopup_Textbox>(PopupType.Textbox);
		if (textboxPopup != null) { textboxPopup.OnClickCloseButton(); }
	}

	/// <summary>
	/// Runs the script line by line. Lines starting with '#' are comments, lines wrapped in
	/// brackets are commands, and all others are text. At the end it waits for running actions to
	/// finish (unless skipping) and closes the popup.
	/// </summary>
	IEnumerator ProcessScriptAsync(string script)
	{
		string stackedText = string.Empty;
		foreach (string line in ScriptToLines(script))
		{
			if (line.StartsWith("#")) { continue; }

			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				// Drops the outer brackets, so "[BG,room]" becomes "BG,room" before it is split
				// into arguments.
				string[] parsed = ParseCommand(line.Substring(1, line.Length - 2));
				Action<string[]> callbackFunction;
				// Unknown command names are passed over without error.
				if (functions.TryGetValue(parsed[0], out callbackFunction))
				{
					if (callbackFunction != null)
					{
						callbackFunction(parsed);
					}
				}

				// After a WAIT command, holds the script until every running action has ended, a
				// tap comes, or skipping starts; CleanupRunningActions then sets any unfinished
				// action to its end state.
				if (waitingForActions == true)
				{
					bool triggered = false;
					EventDelegate.Callback triggerAction = () => { triggered = true; };
					EventDelegate.Add(BackgroundEventTrigger.onPress, triggerAction);
					while (runningActions.Count >= 1 && (isSkipping == false && triggered == false))
					{
						yield return null;
					}
					EventDelegate.Remove(BackgroundEventTrigger.onPress, triggerAction);
					CleanupRunningActions();
					waitingForActions = false;
				}
			}
			else
			{
				// Splits the line into parts at each \f. Each part is typed out in turn, and a
				// part that ended at \f waits for a tap before the text box clears.
				List<TextData> texts = new List<TextData>();
				// Puts back the text gathered so far, so a line without \f adds to the text shown
				// above it.
				TextLabel.text = stackedText;

				using (StringReader reader = new StringReader(line))
				{
					StringBuilder builder = new StringBuilder();
					while (reader.Peek() != -1)
					{
						char readChar = (char)reader.Read();
						// \n becomes a line break, \f ends a part, and \\ gives a backslash. The
						// backslash and the letter after it are both dropped for any other letter;
						// a lone backslash at the end of the line is kept.
						if (readChar == '\\' && reader.Peek() != -1)
						{
							char nextChar = (char)reader.Read();
							if (nextChar == 'n') { builder.Append('\n'); }      //改行
							else if (nextChar == 'f') { texts.Add(new TextData(true, builder.ToString())); builder.Length = 0; }       //一時停止
							else if (nextChar == '\\') { builder.Append('\\'); }    //バックスラッシュ
						}
						else
						{
							builder.Append(readChar);
						}
					}
					// The last part never pauses, so a line without \f is one part and the next
					// text line adds to it.
					texts.Add(new TextData(false, builder.ToString()));
				}

				for (int i = 0; i < texts.Count; i++)
				{
					// Length of the processed text already on screen, so the typewriter starts
					// after it and does not retype earlier parts.
					int lastLength = TextLabel.text.Length <= 0 ? 0 : TextLabel.processedText.Length;
					stackedText += texts[i].Text;

					// Japanese text gets its line breaks from a helper based on the label; other
					// languages use the label's own wrapping.
					if (GD.Language == LanguageType.Japan)
					{
						TextLabel.text = GlobalUtils.GetUILabelWrappedJapaneseText(TextLabel, stackedText);
					}
					else
					{
						TextLabel.text = stackedText;
					}

					if (isSkipping == false)
					{
						TextTypewriterEffect.enabled = true;
						TextTypewriterEffect.ResetToBeginning();
						TextTypewriterEffect.SetStartPosition(lastLength);
						// Ends on a tap or when the typewriter finishes by itself; Finish then
						// shows the whole part in either case.
						yield return GlobalUtils.WaitForNGUITrigger(BackgroundEventTrigger.onPress, TextTypewriterEffect.onFinished);
						TextTypewriterEffect.enabled = false;
						TextTypewriterEffect.Finish();
					}

					// At a \f the script waits for a tap, or for the auto timer in Update, then
					// clears the text and sets running actions to their end state.
					if (texts[i].IsStop == true)
					{
						autoWaiting = true;
						if (isSkipping == false)
						{
							yield return GlobalUtils.WaitForNGUITrigger(BackgroundEventTrigger.onPress);
						}
						autoWaiting = false;
						stackedText = string.Empty;
						TextLabel.text = string.Empty;
						CleanupRunningActions();
					}
				}
			}
		}
		// Lets the effects still running after the last line play out before the popup closes;
		// skipping does not wait.
		while (runningActions.Count >= 1 && isSkipping == false)
		{
			yield return null;
		}

		OnClickCloseButton();
	}

	/// <summary>
	/// Reads every bracketed command, joins the paths its preloader yields, and loads each distinct
	/// path that ResourceManager reports as not yet loaded. Commands without a preloader add
	/// nothing.
	/// </summary>
	IEnumerator ProcessPreloadScriptAsync(string script)
	{
		IEnumerable<string> loadableResources = Enumerable.Empty<string>();
		foreach (string line in ScriptToLines(script))
		{
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				string[] parsed = ParseCommand(line.Substring(1, line.Length - 2));
				PreloadCoroutineDelegate callbackPreloader;
				if (preloaders.TryGetValue(parsed[0], out callbackPreloader))
				{
					// Concat is lazy, so the preloader bodies run only when the Distinct loop
					// below goes through the paths.
					loadableResources = Enumerable.Concat(loadableResources, callbackPreloader(parsed));
				}
			}
		}
		if (loadableResources != null)
		{
			foreach (string path in loadableResources.Distinct())
			{
				if (ResourceManager.Instance.IsAssetShouldLoad(path))
				{
					yield return ResourceManager.Instance.LoadAssetAsync<UnityEngine.Object>(path, null);
				}
			}
		}
	}

	/// <summary>
	/// Replaces every match of find in source, ignoring case. Example: with find "%(user_name)" and
	/// replace "Ann", the text "Hi %(USER_NAME)!" becomes "Hi Ann!".
	/// </summary>
	static private string ReplaceIgnoreCase(string source, string find, string replace)
	{
		int startIndex = 0;
		while (true)
		{
			int replaceIndex = source.IndexOf(find, startIndex, StringComparison.OrdinalIgnoreCase);
			if (replaceIndex >= 0)
			{
				source = source.Substring(0, replaceIndex) + replace + source.Substring(replaceIndex + find.Length);
				// The search starts again after the inserted text, so a replacement that contains
				// find is not replaced again.
				startIndex = replaceIndex + replace.Length;
			}
			else
			{
				break;
			}
		}
		return source;
	}

	/// <summary>
	/// Calls each running action with 1 so it reaches its final state, then empties the list.
	/// </summary>
	void CleanupRunningActions()
	{
		for (int i = 0; i < runningActions.Count; i++)
		{
			runningActions[i].Function(1f);
			// Stepping i back keeps the index on the item that slid into the removed slot.
			runningActions.RemoveAt(i--);
		}
	}

	/// <summary>
	/// Stops the script coroutine, jumps actions to their end, destroys character images and resets
	/// the skip flag, the auto wait, the text, the name, the fade and the background.
	/// </summary>
	void Cleanup()
	{
		if (runningCoroutine != null)
		{
			StopCoroutine(runningCoroutine);
			runningCoroutine = null;
		}
		CleanupRunningActions();
		foreach (CharacterData characterData in characterDatas)
		{
			Destroy(characterData.Image.gameObject);
		}
		characterDatas.Clear();
		autoWaiting = false;
		isSkipping = false;
		TextTypewriterEffect.enabled = false;
		FadeSprite.gameObject.SetActive(false);
		NameLabel.gameObject.SetActive(false);
		TextLabel.text = string.Empty;
		BackgroundTexture.mainTexture = null;
		OnClickMenuOffButton();
	}

	/// <summary>
	/// Runs the auto-advance timer and drives the timed actions.
	/// </summary>
	void Update()
	{
		if (AutoToggle.value == true && autoWaiting == true)
		{
			// Uses unscaled time, so auto mode works whatever the time scale; a tap in the
			// meantime does not restart the countdown.
			autoTimer -= Time.unscaledDeltaTime;
			if (autoTimer <= 0f)
			{
				EventDelegate.Execute(BackgroundEventTrigger.onPress);
				autoWaiting = false;
			}
		}
		else
		{
			// Any frame out of an auto-mode pause restarts the countdown at 3 seconds.
			autoTimer = autoDelayTime;
		}

		for (int i = 0; i < runningActions.Count; i++)
		{
			// Actions use scaled time, unlike the auto timer. Current starts below zero by its
			// delay, so nothing runs until the delay has passed; with delay 0.5 and length 1,
			// after 1.0 s the progress is 0.5 / 1 = 0.5.
			runningActions[i].Current += Time.deltaTime;
			if (runningActions[i].Current >= 0f)
			{
				if (runningActions[i].Current >= runningActions[i].Length)
				{
					runningActions[i].Function(1f);
					runningActions.RemoveAt(i--);
				}
				else
				{
					runningActions[i].Function(runningActions[i].Current / runningActions[i].Length);
				}
			}
		}
	}

	/// <summary>
	/// Ends skipping and opens the menu again; when not skipping it does nothing.
	/// </summary>
	void CommandCancelSkip(string[] arguments)
	{
		if (isSkipping == true)
		{
			isSkipping = false;
			OnClickMenuOnButton();
		}
	}

	/// <summary>
	/// Preloads the texture a BG command will load; an empty or missing name yields no path.
	/// </summary>
	IEnumerable<string> PreloadCommandBackground(string[] arguments)
	{
		if (arguments.Length >= 2 && arguments[1].Trim().Length >= 1)
		{
			yield return "BGImage/" + arguments[1] + ".png";
		}
	}

	/// <summary>
	/// Keeps the current image on PreviousBackgroundTexture and loads the new one into
	/// BackgroundTexture, so the two can cross-fade. An empty name clears the background. A third
	/// argument such as "flip:1,fade:0.5" can mirror the image and set a fade length in seconds.
	/// </summary>
	void CommandBackground(string[] arguments)
	{
		PreviousBackgroundTexture.mainTexture = BackgroundTexture.mainTexture;
		PreviousBackgroundTexture.transform.localScale = BackgroundTexture.transform.localScale;
		PreviousBackgroundTexture.width = BackgroundTexture.width;
		PreviousBackgroundTexture.height = BackgroundTexture.height;

		// Resets the scale, so a mirror from the last background does not carry over unless flip
		// is given again.
		BackgroundTexture.transform.localScale = Vector3.one;
		if (arguments.Length >= 2 && arguments[1].Trim().Length >= 1)
		{
			StartCoroutine(ResourceManager.Instance.LoadAssetAsync<Texture>("BGImage/" + arguments[1] + ".png", (texture) =>
			{
				BackgroundTexture.mainTexture = texture;
				UIStretch stretchComponent = BackgroundTexture.GetComponent<UIStretch>();
				// Turns on stretching only after the texture arrives, with an initial size of 2:1.
				stretchComponent.initialSize = new Vector2(2f, 1f);
				stretchComponent.enabled = true;
			}));
		}
		else
		{
			BackgroundTexture.mainTexture = null;
		}

		NGUITools.ImmediatelyCreateDrawCalls(PreviousBackgroundTexture.gameObject);
		if (arguments.Length >= 3)
		{
			Dictionary<string, float> data = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
			// Options are "key:value" pairs split by commas and parsed with the invariant culture,
			// so decimals use '.'. A pair without ':' throws.
			foreach (var set in arguments[2].Split(',').Select(x => x.Split(':')))
			{
				data[set[0]] = float.Parse(set[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			// A key that is missing gives the float default of 0, so flip and fade are off unless
			// given.
			float flipRate = data.GetValueOrDefault("flip");
			float fadeRate = data.GetValueOrDefault("fade");

			if (flipRate != 0f)
			{
				BackgroundTexture.transform.localScale = flipScale;
			}
			// Skipping jumps straight to the new background with no fade.
			if (fadeRate > 0f && isSkipping == false)
			{
				// With no earlier image, the new background fades in by its own alpha from 0 to 1.
				if (PreviousBackgroundTexture.mainTexture == null)
				{
					RunAction(0f, fadeRate, x =>
					{
						PreviousBackgroundTexture.gameObject.SetActive(x < 1f);
						BackgroundTexture.alpha = x;
						UpdateBlackBackgroundAlpha();
					});
				}
				else
				{
					// With an earlier image, that image fades out over the new one and is hidden
					// once progress reaches 1.
					RunAction(0f, fadeRate, x =>
					{
						PreviousBackgroundTexture.gameObject.SetActive(x < 1f);
						PreviousBackgroundTexture.alpha = 1f - x;
						UpdateBlackBackgroundAlpha();
					});
				}
			}
		}
		else
		{
			// Only a BG with no options sets the black backdrop to transparent; a BG with options
			// leaves it to the fade action, or leaves it as it was.
			BlackBackgroundSprite.alpha = 0f;
		}
	}

	/// <summary>
	/// Sets the black backdrop to the higher alpha of the two background textures, counting a
	/// texture with no image as 0, so the screen behind stays black while either image shows.
	/// </summary>
	void UpdateBlackBackgroundAlpha()
	{
		float currentRate = BackgroundTexture.mainTexture == null ? 0f : BackgroundTexture.alpha;
		float previousRate = PreviousBackgroundTexture.mainTexture == null ? 0f : PreviousBackgroundTexture.alpha;
		BlackBackgroundSprite.alpha = Mathf.Max(currentRate, previousRate);
	}

	/// <summary>
	/// Yields the bundle path for the sound name; no path is yielded when the helper returns null.
	/// </summary>
	IEnumerable<string> PreloadCommandAudio(string[] arguments)
	{
		string soundPath = GlobalUtils.GetBundleSoundPath(arguments[1]);
		if (soundPath != null)
		{
			yield return soundPath;
		}
	}

	void CommandMusicPlay(string[] arguments)
	{
		SoundManager.Instance.Play(arguments[1]);
	}

	void CommandMusicStop(string[] arguments)
	{
		SoundManager.Instance.StopBGM();
	}

	void CommandMusicPause(string[] arguments)
	{
		SoundManager.Instance.PauseBGM();
	}

	void CommandMusicResume(string[] arguments)
	{
		SoundManager.Instance.ResumeBGM();
	}

	void CommandSoundPlay(string[] arguments)
	{
		SoundManager.Instance.Play(arguments[1]);
	}

	void CommandSoundStop(string[] arguments)
	{
		SoundManager.Instance.StopSE();
	}

	/// <summary>
	/// With a third argument, the voice name becomes "A" + second + "_" + third, so "VOICE,12,3"
	/// looks up "A12_3". The runtime handler builds the same name from its own parse of the line.
	/// </summary>
	IEnumerable<string> PreloadCommandVoice(string[] arguments)
	{
		if (arguments.Length > 2)
		{
			arguments[1] = "A" + arguments[1] + "_" + arguments[2];
		}
		foreach (string soundName in PreloadCommandAudio(arguments))
		{
			yield return soundName;
		}
	}

	void CommandVoicePlay(string[] arguments)
	{
		if (arguments.Length > 2)
		{
			arguments[1] = "A" + arguments[1] + "_" + arguments[2];
		}
		SoundManager.Instance.Play(arguments[1]);
	}

	void CommandVoiceStop(string[] arguments)
	{
		SoundManager.Instance.StopVoice();
	}

	/// <summary>
	/// Builds a CharacterData with no image only to get the folder and resource names: resource
	/// "abc_01" gives "CharaImage/abc/abc_01_img01.png".
	/// </summary>
	IEnumerable<string> PreloadCommandCharacterRegister(string[] arguments)
	{
		CharacterData characterData = new CharacterData(arguments[1], arguments[2], arguments[3], null, imageDarkColor);
		yield return "CharaImage/" + characterData.FolderName + "/" + characterData.ResourceName + "_img01.png";
	}

	/// <summary>
	/// Makes a hidden UITexture for the character under BackgroundRoot, adds it at the front of the
	/// draw order and loads its first image. The image stays inactive until CHR_SHOW or CHR_SET
	/// places it.
	/// </summary>
	void CommandCharacterRegister(string[] arguments)
	{
		UITexture image = new GameObject().AddComponent<UITexture>();
		image.transform.SetParent(BackgroundRoot.transform, false);
		image.gameObject.SetLayerRecursively(this.gameObject.layer);
		image.gameObject.SetActive(false);
		// The width follows the height with aspect 1, and the vertical stretch sizes the height.
		image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		image.aspectRatio = 1f;
		UIStretch imageStretch = image.gameObject.AddComponent<UIStretch>();
		imageStretch.initialSize = new Vector2(1f, 1f);
		imageStretch.style = UIStretch.Style.Vertical;

		CharacterData characterData = new CharacterData(arguments[1], arguments[2], arguments[3], image, imageDarkColor);
		characterDatas.Insert(0, characterData);

		StartCoroutine(ResourceManager.Instance.LoadAssetAsync<Texture>("CharaImage/" + characterData.FolderName + "/" + characterData.ResourceName + "_img01.png", texture =>
		{
			// The image may be destroyed before the load ends, so the texture is set only if the
			// image still exists.
			if (image != null) { image.mainTexture = texture; }
		}));
		RefreshCharactersDepth();
	}

	/// <summary>
	/// Removes a character by key and destroys its image; an unknown key is passed over.
	/// </summary>
	void CommandCharacterDelete(string[] arguments)
	{
		CharacterData characterData = GetCharacterData(arguments[1]);
		if (characterData != null)
		{
			if (characterData.Image != null)
			{
				Destroy(characterData.Image.gameObject);
			}
			characterDatas.Remove(characterData);
		}
	}

	/// <summary>
	/// Puts the character in the given slot, loads the face given by the third argument, and fades
	/// it in over 0.3 s. Example: "CHR_SHOW,1,2,03" places key 1 at x = -200 with image "_img03".
	/// </summary>
	void CommandCharacterShow(string[] arguments)
	{
		CharacterData characterData = GetCharacterData(arguments[1]);
		if (characterData != null && characterData.Image != null)
		{
			int position = int.Parse(arguments[2]);
			characterData.Image.transform.localPosition = new Vector3(characterMargin * (position - (characterPositions + 1) * 0.5f), 0f, 0f);
			characterData.Image.gameObject.SetActive(true);
			StartCoroutine(ResourceManager.Instance.LoadAssetAsync<Texture>("CharaImage/" + characterData.FolderName + "/" + characterData.ResourceName + "_img" + arguments[3] + ".png", texture =>
			{
				if (texture != null) { characterData.Image.mainTexture = texture; }
			}));
			RunAction(0f, 0.3f, x =>
			{
				characterData.BaseAlpha = x;
			});
		}
	}

	/// <summary>
	/// Like CHR_SHOW, but leaves the character fully transparent; it stays hidden until some later
	/// step raises BaseAlpha, such as a CHR_ACTION step with fadeIn.
	/// </summary>
	void CommandCharacterSet(string[] arguments)
	{
		CharacterData characterData = GetCharacterData(arguments[1]);
		if (characterData != null && characterData.Image != null)
		{
			int position = int.Parse(arguments[2]);
			characterData.Image.transform.localPosition = new Vector3(characterMargin * (position - (characterPositions + 1) * 0.5f), 0f, 0f);
			characterData.Image.gameObject.SetActive(true);
			StartCoroutine(ResourceManager.Instance.LoadAssetAsync<Texture>("CharaImage/" + characterData.FolderName + "/" + characterData.ResourceName + "_img" + arguments[3] + ".png", texture =>
			{
				if (texture != null) { characterData.Image.mainTexture = texture; }
			}));
			characterData.BaseAlpha = 0f;
		}
	}

	/// <summary>
	/// With one name, highlights the characters whose display Name matches it. With more arguments,
	/// highlights the characters whose keys are listed after the name. With none, dims everyone.
	/// The first argument is shown as the speaker name, and the name box hides if that argument is
	/// empty.
	/// </summary>
	void CommandName(string[] arguments)
	{
		if (arguments.Length == 2)
		{
			SetHighlightByName(arguments[1]);
		}
		else if (arguments.Length >= 3)
		{
			SetHighlightByIndex(arguments.Skip(2));
		}
		else
		{
			SetHighlightByIndex(null);
		}

		if (arguments.Length >= 2 && string.IsNullOrEmpty(arguments[1]) == false)
		{
			NameLabel.text = arguments[1];
			NameLabel.gameObject.SetActive(true);
		}
		else
		{
			NameLabel.text = string.Empty;
			NameLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each argument after the key is one step, such as "moveX:50,time:0.5,repeat:2". Steps and
	/// their repeats run one after another. Positions, angles and scales are tracked across steps,
	/// so each step's targets start from where the step before it ended.
	/// </summary>
	void CommandCharacterAction(string[] arguments)
	{
		CharacterData characterData = GetCharacterData(arguments[1]);
		if (characterData != null && characterData.Image != null)
		{
			float delay = 0f;
			Vector3 currentPosition = characterData.Image.transform.localPosition;
			Vector3 currentScale = characterData.Image.transform.localScale;
			Vector3 currentRotation = characterData.Image.transform.localEulerAngles;

			for (int i = 2; i < arguments.Length; i++)
			{
				Dictionary<string, float> data = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
				foreach (var set in arguments[i].Split(',').Select(x => x.Split(':')))
				{
					data[set[0]] = float.Parse(set[1], System.Globalization.CultureInfo.InvariantCulture);
				}

				float optionalDelay = data.GetValueOrDefault("delay");
				float time = data.GetValueOrDefault("time");
				// A step runs once unless repeat is given; values with a fraction are cut down to
				// a whole number.
				int repeat = (int)data.GetValueOrDefault("repeat", 1f);

				float moveX = data.GetValueOrDefault("moveX");
				float moveY = data.GetValueOrDefault("moveY");
				float jump = data.GetValueOrDefault("jump");
				float swing = data.GetValueOrDefault("swing");

				// Angle and scale are targets, not offsets. When they are missing the current
				// value is used, so the change is zero and that part does nothing.
				float angle = data.GetValueOrDefault("angle", currentRotation.z);
				float scale = data.GetValueOrDefault("scale", currentScale.x);

				// -1 means "leave this color channel alone", because real targets are 0 to 1.
				float colorR = data.GetValueOrDefault("colorR", -1f);
				float colorG = data.GetValueOrDefault("colorG", -1f);
				float colorB = data.GetValueOrDefault("colorB", -1f);
				float colorA = data.GetValueOrDefault("colorA", -1f);

				// fadeIn and fadeOut are only switches: any value above 0 turns them on, and the
				// fade lasts for the step's time.
				float fadeIn = data.GetValueOrDefault("fadeIn", -1f);
				float fadeOut = data.GetValueOrDefault("fadeOut", -1f);

				for (int j = 0; j < repeat; j++)
				{
					Vector3 relativePosition = new Vector3(moveX, moveY, 0f);
					Vector3 previousPosition = Vector3.zero;

					Vector3 relativeScale = new Vector3(scale - currentScale.x, scale - currentScale.y, 0f);
					Vector3 previousScale = Vector3.zero;

					Vector3 relativeRotation = new Vector3(0f, 0f, angle - currentRotation.z);
					Vector3 previousRotation = Vector3.zero;

					// The color to start from is read when the command runs, not when the step
					// starts.
					Color previousColor = characterData.MainColor;

					// Keeps the turn between -180 and 180 so it goes the short way: from 350 to an
					// angle of 10 gives -340, then +360 = 20 degrees.
					if (relativeRotation.z >= 180f)
					{
						relativeRotation.z -= 360f;
					}
					else if (relativeRotation.z <= -180f)
					{
						relativeRotation.z += 360f;
					}

					Action<float> actionFunction = x =>
					{
						if (characterData.Image == null)
						{
							return;
						}

						// Move, scale and turn follow an ease-in-out curve; color and fades follow
						// raw progress.
						float value = Ease.InOutQuad(x);

						if (relativePosition.x != 0f || relativePosition.y != 0f || swing != 0f || jump != 0f)
						{
							// Swing is one full sine wave sideways and jump is half a wave up, so
							// both are back at 0 when progress is 1.
							Vector3 newPosition = new Vector3(relativePosition.x * value + Mathf.Sin(x * Mathf.PI * 2f) * swing, relativePosition.y * value + Mathf.Sin(x * Mathf.PI) * jump, 0f);
							// Adds only the change since the last frame, so steps or actions
							// acting on the same image at once add up instead of overwriting each
							// other.
							characterData.Image.transform.localPosition += newPosition - previousPosition;
							previousPosition = newPosition;
						}

						if (relativeScale.x != 0f || relativeScale.y != 0f)
						{
							Vector3 newScale = new Vector3(relativeScale.x * value, relativeScale.y * value, 0f);
							characterData.Image.transform.localScale += newScale - previousScale;
							previousScale = newScale;
						}

						if (relativeRotation.z != 0f)
						{
							Vector3 newRotation = new Vector3(0f, 0f, relativeRotation.z * value);
							characterData.Image.transform.localEulerAngles += newRotation - previousRotation;
							previousRotation = newRotation;
						}

						if (colorR >= 0f || colorG >= 0f || colorB >= 0f || colorA >= 0f)
						{
							Color color = previousColor;
							if (colorR >= 0f) { color.r = Mathf.Lerp(previousColor.r, colorR, x); }
							if (colorG >= 0f) { color.g = Mathf.Lerp(previousColor.g, colorG, x); }
							if (colorB >= 0f) { color.b = Mathf.Lerp(previousColor.b, colorB, x); }
							if (colorA >= 0f) { color.a = Mathf.Lerp(previousColor.a, colorA, x); }
							characterData.MainColor = color;
						}

						if (fadeIn > 0f)
						{
							characterData.BaseAlpha = x;
						}

						// At the end of a fade-out the character's image is destroyed and the
						// character is removed from the stage.
						if (fadeOut > 0f)
						{
							characterData.BaseAlpha = 1f - x;
							if (x >= 1f)
							{
								if (characterData.Image != null)
								{
									Destroy(characterData.Image.gameObject);
								}
								characterDatas.Remove(characterData);
							}
						}
					};

					// Each repeat starts once the steps before it have had their delay and time.
					// Example: steps with time 0.5 and then delay 0.2 and time 1 start at 0 and at
					// 0.7.
					RunAction(delay + optionalDelay, time, actionFunction);
					delay += optionalDelay + time;

					currentPosition += relativePosition;
					currentScale += relativeScale;
					currentRotation += relativeRotation;
				}
			}
		}
	}

	/// <summary>
	/// Swaps the character's face image to "_img" + the second argument.
	/// </summary>
	void CommandCharacterFace(string[] arguments)
	{
		CharacterData characterData = GetCharacterData(arguments[1]);
		if (characterData != null && characterData.Image != null)
		{
			StartCoroutine(ResourceManager.Instance.LoadAssetAsync<Texture>("CharaImage/" + characterData.FolderName + "/" + characterData.ResourceName + "_img" + arguments[2] + ".png", texture =>
			{
				characterData.Image.mainTexture = texture;
			}));
		}
	}

	/// <summary>
	/// Sets the keys that stay in front and applies them at once; with no keys, only the setting is
	/// cleared and current depths are left as they are.
	/// </summary>
	void CommandCharacterOrder(string[] arguments)
	{
		if (arguments.Length <= 1)
		{
			forceOrder = null;
		}
		else
		{
			forceOrder = new string[arguments.Length - 1];
			for (int i = 1; i < arguments.Length; i++)
			{
				forceOrder[i - 1] = arguments[i];
			}
			ProcessForceOrder();
			RefreshCharactersDepth();
		}
	}

	/// <summary>
	/// Places an effect prefab from the table. Options: "pos" for a stage slot, or "char" for a
	/// character key as a number, plus moveX and moveY offsets and a scale. Nothing happens while
	/// skipping.
	/// </summary>
	void CommandEffect(string[] arguments)
	{
		if (isSkipping == true)
		{
			return;
		}

		EffectManager.Instance.GetFromAssetBundleCallback("DialogEffect/" + effectNames[int.Parse(arguments[1])] + ".prefab", effect =>
		{
			if (effect != null)
			{
				effect.transform.SetParent(BackgroundRoot.transform, false);
				Dictionary<string, float> data = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
				foreach (var set in arguments[2].Split(',').Select(x => x.Split(':')))
				{
					data[set[0]] = float.Parse(set[1], System.Globalization.CultureInfo.InvariantCulture);
				}
				// -1 marks an option as not given; pos wins over char, and with neither the prefab
				// keeps its own position.
				int position = (int)data.GetValueOrDefault("pos", -1f);
				int character = (int)data.GetValueOrDefault("char", -1f);
				float pointX = data.GetValueOrDefault("moveX");
				float pointY = data.GetValueOrDefault("moveY");
				float scale = data.GetValueOrDefault("scale", 1f);

				if (position >= 0)
				{
					effect.transform.localPosition = new Vector3(characterMargin * (position - (characterPositions + 1) * 0.5f) + pointX, pointY, 0f);
				}
				else if (character >= 0)
				{
					CharacterData characterData = GetCharacterData(character.ToString());
					if (characterData != null && characterData.Image != null)
					{
						effect.transform.localPosition = characterData.Image.transform.localPosition + new Vector3(pointX, pointY, 0f);
					}
				}
				// The z scale is set to 0 and x and y take the scale option.
				effect.transform.localScale = new Vector3(scale, scale, 0f);
			}
		});
	}

	/// <summary>
	/// Flashes the fade sprite count times, length seconds each, in the color given as a hex code
	/// without '#'.
	/// </summary>
	void CommandScreenBlink(string[] arguments)
	{
		if (isSkipping == true)
		{
			return;
		}

		int count = int.Parse(arguments[1]);
		float length = float.Parse(arguments[2], System.Globalization.CultureInfo.InvariantCulture);
		Color newColor;
		if (ColorUtility.TryParseHtmlString("#" + arguments[3], out newColor))
		{
			FadeSprite.color = newColor;
		}
		RunAction(0f, length * count, x =>
		{
			float value = x * count;
			// Example: with count 2 and progress 0.25, value is 0.5 and yoyo is 1, so the alpha
			// peaks; each blink rises from 0 to 1 and falls back.
			float yoyo = (value - Mathf.Floor(value)) * 2f;
			FadeSprite.gameObject.SetActive(x < 1f);
			FadeSprite.alpha = Mathf.PingPong(yoyo, 1f);
		});
	}

	/// <summary>
	/// Shakes BackgroundRoot sideways count times, 0.1 s each, and puts it back at the origin at
	/// the end.
	/// </summary>
	void CommandScreenShake(string[] arguments)
	{
		if (isSkipping == true)
		{
			return;
		}

		int count = int.Parse(arguments[1]);
		// The power is 6 when the second argument is exactly that literal and 2 for any other
		// value.
		float power = arguments[2] == "大" ? 6f : 2f;
		Vector3 currentPosition = Vector3.zero;
		RunAction(0f, 0.1f * count, x =>
		{
			float value = x * count;
			float yoyo = (value - Mathf.Floor(value)) * 2f;
			// yoyo goes from 0 to 2 in each shake, so the sine makes one full left-right swing.
			currentPosition.x = Mathf.Sin(yoyo * Mathf.PI) * power;
			if (x >= 1f)
				BackgroundRoot.transform.localPosition = Vector3.zero;
			else
				BackgroundRoot.transform.localPosition = currentPosition;
		});
	}

	/// <summary>
	/// Fades from a full cover in the given color to clear over length seconds, then hides the
	/// sprite.
	/// </summary>
	void CommandScreenFadeIn(string[] arguments)
	{
		float length = float.Parse(arguments[1], System.Globalization.CultureInfo.InvariantCulture);
		Color newColor;
		if (ColorUtility.TryParseHtmlString("#" + arguments[2], out newColor))
		{
			FadeSprite.color = newColor;
		}
		RunAction(0f, length, x =>
		{
			FadeSprite.gameObject.SetActive(x < 1f);
			FadeSprite.alpha = 1f - x;
		});
	}

	/// <summary>
	/// Fades the color cover in and leaves it showing; a later fade-in or Cleanup removes it.
	/// </summary>
	void CommandScreenFadeOut(string[] arguments)
	{
		float length = float.Parse(arguments[1], System.Globalization.CultureInfo.InvariantCulture);
		Color newColor;
		if (ColorUtility.TryParseHtmlString("#" + arguments[2], out newColor))
		{
			FadeSprite.color = newColor;
		}
		FadeSprite.gameObject.SetActive(true);
		RunAction(0f, length, x =>
		{
			FadeSprite.alpha = x;
		});
	}

	/// <summary>
	/// Only sets a flag; ProcessScriptAsync does the waiting after this command returns.
	/// </summary>
	void CommandWait(string[] arguments)
	{
		waitingForActions = true;
	}

	/// <summary>
	/// Highlights the characters whose keys are listed and dims the rest. Each highlighted one
	/// moves to the front, then CHR_ORDER's keys are put back in front and depths are redone. A
	/// null list dims everyone.
	/// </summary>
	void SetHighlightByIndex(IEnumerable<string> characters)
	{
		// Loops over a copy, because moving a character to the front changes the list.
		CharacterData[] charactersArray = characterDatas.ToArray();
		for (int i = 0; i < charactersArray.Length; i++)
		{
			CharacterData characterData = charactersArray[i];
			if (characterData.Image != null)
			{
				if (characters == null || characters.Any(x => x.Equals(characterData.Key, StringComparison.OrdinalIgnoreCase)) == false)
				{
					characterData.BaseColor = imageDarkColor;
				}
				else
				{
					characterData.BaseColor = imageNormalColor;
					SetCharacterToFront(characterData);
					ProcessForceOrder();
					RefreshCharactersDepth();
				}
			}
		}
	}

	/// <summary>
	/// Like SetHighlightByIndex, but matches display names, so every character sharing the name is
	/// highlighted.
	/// </summary>
	void SetHighlightByName(string characterName)
	{
		foreach (CharacterData characterData in characterDatas.ToArray())
		{
			if (characterData.Image != null)
			{
				if (characterData.Name.Equals(characterName, StringComparison.OrdinalIgnoreCase) == false)
				{
					characterData.BaseColor = imageDarkColor;
				}
				else
				{
					characterData.BaseColor = imageNormalColor;
					SetCharacterToFront(characterData);
					ProcessForceOrder();
					RefreshCharactersDepth();
				}
			}
		}
	}

	void SetCharacterToFront(CharacterData data)
	{
		characterDatas.Remove(data);
		characterDatas.Insert(0, data);
	}

	/// <summary>
	/// Moves the ordered keys to the front starting from the last one, so the first key ends up in
	/// front. Example: with order a,b the list starts a, b, and then the others.
	/// </summary>
	void ProcessForceOrder()
	{
		if (forceOrder != null)
		{
			for (int i = forceOrder.Length - 1; i >= 0; i--)
			{
				CharacterData data = GetCharacterData(forceOrder[i]);
				if (data != null)
				{
					SetCharacterToFront(data);
				}
			}
		}
	}

	/// <summary>
	/// Must run after any change of list order, or the draw order will not match the list.
	/// </summary>
	void RefreshCharactersDepth()
	{
		for (int i = 0; i < characterDatas.Count; i++)
		{
			characterDatas[i].Image.depth = characterMaxDepth - i;
		}
	}

	/// <summary>
	/// Finds a character by key, ignoring case; returns null when none matches.
	/// </summary>
	CharacterData GetCharacterData(string key)
	{
		for (int i = 0; i < characterDatas.Count; i++)
		{
			if (characterDatas[i].Key.Equals(key, StringComparison.OrdinalIgnoreCase))
			{
				return characterDatas[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Plans a timed call of function with progress from 0 to 1. While skipping, or with no delay
	/// and no length, it calls function(1) at once. With no delay it calls function(0) first, so
	/// the start state shows before the next frame.
	/// </summary>
	void RunAction(float delay, float length, Action<float> function)
	{
		if (isSkipping == true || (delay == 0f && length <= 0f))
		{
			function(1f);
			return;
		}
		if (delay == 0f)
		{
			function(0f);
		}
		runningActions.Add(new ActionData(delay, length, function));
	}

	/// <summary>
	/// Holds one character on stage. The image color is always mainColor times baseColor: baseColor
	/// carries the dim or normal tint and its alpha is the show or hide fade, while mainColor
	/// carries the color animated by CHR_ACTION.
	/// </summary>
	class CharacterData
	{
		public string Key;

		public string FolderName;

		public string ResourceName;

		public string Name;

		public UITexture Image;

		private Color baseColor;

		private Color mainColor = Color.white;

		public CharacterData(string key, string resourceName, string name, UITexture image, Color baseColor)
		{
			Key = key;
			// The folder is the resource name up to its first '_', so "abc_01" gives "abc", and a
			// name without '_' is its own folder.
			FolderName = resourceName.Split(new char[]
			{
				'_'
			}, 2)[0];
			ResourceName = resourceName;
			Name = name;
			Image = image;
			// Uses the property, so a character that has an image is tinted at once.
			BaseColor = baseColor;
		}

		public Color MainColor
		{
			get
			{
				return mainColor;
			}
			set
			{
				if (value != mainColor)
				{
					mainColor = value;
					if (Image != null)
					{
						Image.color = mainColor * baseColor;
					}
				}
			}
		}

		public Color BaseColor
		{
			get
			{
				return baseColor;
			}
			set
			{
				if (value != baseColor)
				{
					baseColor = value;
					if (Image != null)
					{
						Image.color = mainColor * baseColor;
					}
				}
			}
		}

		public float BaseAlpha
		{
			get
			{
				return baseColor.a;
			}
			set
			{
				if (value != baseColor.a)
				{
					baseColor.a = value;
					if (Image != null)
					{
						Image.color = mainColor * baseColor;
					}
				}
			}
		}
	}

	/// <summary>
	/// One typed part of a text line; IsStop is true when the part ended at \f and must wait for a
	/// tap.
	/// </summary>
	class TextData
	{
		public bool IsStop;

		public string Text;

		public TextData(bool isStop, string text)
		{
			IsStop = isStop;
			Text = text;
		}
	}

	/// <summary>
	/// One timed action: Current is the time since it started and stays below zero during its
	/// delay; Length is its length in seconds.
	/// </summary>
	class ActionData
	{
		public float Current;

		public float Length;

		public Action<float> Function;

		public ActionData(float delay, float length, Action<float> function)
		{
			Current = -delay;
			Length = length;
			Function = function;
		}
	}

	/// <summary>
	/// Splits the script into trimmed, non-empty lines at any \r or \n, so both kinds of line
	/// ending work. A leading byte order mark is dropped so it does not stick to the first command.
	/// </summary>
	IEnumerable<string> ScriptToLines(string content)
	{
		StringBuilder builder = new StringBuilder();
		using (StringReader reader = new StringReader(content))
		{
			if (reader.Peek() == 65279)
			{
				reader.Read();
			}
			while (reader.Peek() != -1)
			{
				char readChar = (char)reader.Read();
				if (readChar == '\n' || readChar == '\r')
				{
					string buffer = builder.ToString().Trim();
					if (buffer.Length > 0)
					{
						yield return buffer;
						builder.Length = 0;
					}
				}
				else
				{
					builder.Append(readChar);
				}
			}
			string lastBuffer = builder.ToString().Trim();
			if (lastBuffer.Length > 0)
			{
				yield return lastBuffer;
			}
		}
	}

	/// <summary>
	/// Splits a command at commas that are not inside braces and removes the outer braces. Example:
	/// "CHR_ACTION,1,{moveX:10,time:0.5}" gives ["CHR_ACTION", "1", "moveX:10,time:0.5"].
	/// </summary>
	string[] ParseCommand(string content)
	{
		StringBuilder builder = new StringBuilder();
		List<string> parameters = new List<string>();
		using (StringReader reader = new StringReader(content))
		{
			int nested = 0;
			while (reader.Peek() != -1)
			{
				char readChar = (char)reader.Read();
				if (readChar == '{')
				{
					if (nested++ == 0)
					{
						continue;
					}
				}
				else if (readChar == '}')
				{
					if (--nested == 0)
					{
						continue;
					}
				}
				else if (readChar == ',' && nested == 0)
				{
					parameters.Add(builder.ToString());
					builder.Length = 0;
					continue;
				}
				builder.Append(readChar);
			}
			// An empty last argument is dropped, so "NAME," gives only ["NAME"]; empty arguments
			// in the middle are kept.
			if (builder.Length > 0)
			{
				parameters.Add(builder.ToString());
			}
			return parameters.ToArray();
		}
	}

	/// <summary>
	/// Hides both menu roots, so neither the open nor the folded menu shows.
	/// </summary>
	public void SetTutorialUI()
	{
		MenuOnRoot.SetActive(false);
		MenuOffRoot.SetActive(false);
	}

	/// <summary>
	/// Returns asset paths lazily; preloaders are enumerated only when ProcessPreloadScriptAsync
	/// loads them.
	/// </summary>
	delegate IEnumerable<string> PreloadCoroutineDelegate(string[] arguments);
}
