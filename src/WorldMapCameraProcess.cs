/*
 * Drives a world map camera rig. Pan, pinch and rotate input from InputManager adjust a target
 * position, a zoom scale and a pivot rotation, and Update applies them. While a focus object is
 * set, Update blends position and zoom from the targets toward that object and a fixed focus
 * scale. The blend uses a quartic ease over about two thirds of a second, and runs back after
 * release. Pan and pinch are ignored while focused, disabled, or before the tutorial is complete.
 * Rotation is gated only by the last two, and pre-events are cancelled when the pointer is over
 * UI.
 */
using UnityEngine;

public class WorldMapCameraProcess : MonoBehaviour
{
	public enum FocusType
	{
		normal,
		far,
		close
	}

	public enum FocusActionType
	{
		none,
		lookat
	}

	private static WorldMapCameraProcess instance;

	/// <summary>
	/// Scales pan distance on world x and z.
	/// </summary>
	private const float MultiplyDelta = 0.8f;

	/// <summary>
	/// Stretches vertical screen movement before it is converted to world space.
	/// </summary>
	private const float YMultiplyDelta = 1.6f;

	public Camera MainCamera;

	[Space]
	[SerializeField]
	private GameObject zoomRoot;

	[SerializeField]
	private GameObject dummyObject;

	[SerializeField]
	private GameObject WhiteInObject;

	[System.NonSerialized]
	public bool IsEnabled;

	[System.NonSerialized]
	public GameObject FocusObject;

	/// <summary>
	/// Blend weight from 0, targets only, to 1, fully on the focus object.
	/// </summary>
	private float focusDelta;

	/// <summary>
	/// Kept after the focus is cleared so the blend back starts from the object's last position.
	/// </summary>
	private Vector3 lastFocusPosition;

	private Vector3 targetPosition;

	private Vector3 targetScale;

	private readonly Vector3 defaultFocusScale = new Vector3(0.5f, 0.5f, 0.5f);

	private readonly Vector3 farFocusScale = new Vector3(0.5f, 0.5f, 1f);

	private readonly Vector3 closeFocusScale = new Vector3(0.2f, 0.2f, 0.2f);

	private Vector3 focusScale = Vector3.one;

	private Vector3 targetRotation = Vector3.zero;

	private FocusActionType focusActionType;

	private Vector3 FocusScale
	{
		get
		{
			return focusScale;
		}
	}

	/// <summary>
	/// Instantiates the camera prefab from Resources on first access, and again whenever the stored
	/// instance compares equal to null, which Unity also reports for a destroyed object.
	/// </summary>
	public static WorldMapCameraProcess Instance
	{
		get
		{
			if (null == instance)
			{
				GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("UI/Etc/WorldMapCamera"));
				instance = gameObject.GetComponent<WorldMapCameraProcess>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The zoom target lives in the z component of targetScale.
	/// </summary>
	public float fZoomRate
	{
		get
		{
			return targetScale.z;
		}
	}

	public bool isMaxPinchOut { get; set; }

	private void OnEnable()
	{
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent += OnPreEvent;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning += OnPanning;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPinching += OnPinching;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnRotating += OnRotating;
	}

	private void OnDisable()
	{
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent -= OnPreEvent;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning -= OnPanning;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnPinching -= OnPinching;
		MonoSingletonDontDestroyed<InputManager>.Instance.OnRotating -= OnRotating;
	}

	private void Update()
	{
		if (FocusObject != null)
		{
			// At 1.5 per second, a full blend from 0 to 1 takes about 0.67 seconds.
			focusDelta = Mathf.Clamp01(focusDelta + 1.5f * Time.unscaledDeltaTime);
			lastFocusPosition = FocusObject.transform.position;
			// Aims at a point two units above the focus object.
			lastFocusPosition.y += 2f;
		}
		else
		{
			focusDelta = Mathf.Clamp01(focusDelta - 1.5f * Time.unscaledDeltaTime);
		}
		float t = Ease.InOutQuartic(focusDelta);
		// At zero weight, snaps exactly to the targets.
		if (focusDelta <= 0f)
		{
			base.transform.position = targetPosition;
		}
		else
		{
			base.transform.position = Vector3.Lerp(targetPosition, lastFocusPosition, t);
		}
		if (focusDelta <= 0f)
		{
			zoomRoot.transform.localScale = targetScale;
		}
		else
		{
			zoomRoot.transform.localScale = Vector3.Lerp(targetScale, focusScale, t);
		}
	}

	private void OnPreEvent(InputManager.PreInputArguments arguments)
	{
		if (!arguments.Cancel && UICamera.isOverUI)
		{
			arguments.Cancel = true;
		}
	}

	private void OnPanning(Vector2 pan)
	{
		if (!IsEnabled || FocusObject != null || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			return;
		}
		// The pan delta in world space is the converted pan point minus the converted origin. Y is
		// then dropped, and x and z are scaled by 0.8.
		Vector3 a = MainCamera.ScreenToWorldPoint(ConvertTouchPoint(pan)) - MainCamera.ScreenToWorldPoint(ConvertTouchPoint(Vector3.zero));
		float x = a.x * MultiplyDelta;
		a.y = 0f;
		float z = a.z * MultiplyDelta;
		a.Set(x, a.y, z);
		a += targetPosition;
		// Clamps x and z to the map bounds so the target stays inside.
		a.x = Mathf.Clamp(a.x, MonoSingleton<MyPageDataProcess>.Instance.Bounds.min.x, MonoSingleton<MyPageDataProcess>.Instance.Bounds.max.x);
		a.z = Mathf.Clamp(a.z, MonoSingleton<MyPageDataProcess>.Instance.Bounds.min.z, MonoSingleton<MyPageDataProcess>.Instance.Bounds.max.z);
		targetPosition = a;
	}

	public void processOnPinching(float _fPinch)
	{
		OnPinching(_fPinch);
	}

	private void OnPinching(float pinch)
	{
		if (!IsEnabled || FocusObject != null || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			return;
		}
		// A pinch of 1 leaves zoom unchanged, below 1 raises z, and above 1 lowers it. For
		// example, pinch 0.9 over 0.02 seconds adds 0.1 × 0.02 × 40 = 0.08.
		float num = 1f - pinch;
		float num2 = targetScale.z + num * Time.deltaTime * 40f;
		if (num2 != 0f)
		{
			targetScale.z = Mathf.Clamp(num2, MonoSingleton<MyPageDataProcess>.Instance.Pinch_In, MonoSingleton<MyPageDataProcess>.Instance.Pinch_Out);
		}
		// Marks when zoom reaches the Pinch_Out limit.
		if (targetScale.z >= (float)MonoSingleton<MyPageDataProcess>.Instance.Pinch_Out)
		{
			isMaxPinchOut = true;
		}
		else
		{
			isMaxPinchOut = false;
		}
	}

	public void processOnPinching(float _fPinch, float min, float max)
	{
		OnPinching(_fPinch, min, max);
	}

	private void OnPinching(float pinch, float min, float max)
	{
		if (!IsEnabled || FocusObject != null || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			return;
		}
		float num = 1f - pinch;
		float num2 = targetScale.z + num * Time.deltaTime * 40f;
		if (num2 != 0f)
		{
			// Clamps to the caller's range, while the max flag below still compares against
			// Pinch_Out.
			targetScale.z = Mathf.Clamp(num2, min, max);
		}
		if (targetScale.z >= (float)MonoSingleton<MyPageDataProcess>.Instance.Pinch_Out)
		{
			isMaxPinchOut = true;
		}
		else
		{
			isMaxPinchOut = false;
		}
	}

	private void OnRotating(float rotate)
	{
		if (IsEnabled && MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
		{
			dummyObject.transform.Rotate(Vector3.up, rotate);
		}
	}

	private Vector3 ConvertTouchPoint(Vector3 touchPoint)
	{
		Vector3 result = touchPoint;
		// Flips x and scales y by -1.6. Z is set to the negated camera z so ScreenToWorldPoint
		// projects at that depth.
		result.x *= -1f;
		result.y *= -YMultiplyDelta;
		result.z = 0f - MainCamera.transform.position.z;
		return result;
	}

	public void InitializePosition()
	{
		// Fixed start pose: position, pivot yaw of -44.9 degrees and zoom z of 2.38.
		targetPosition = new Vector3(-54.7f, 0f, 172.46f);
		dummyObject.transform.localRotation = Quaternion.Euler(0f, -44.9f, 0f);
		targetScale = new Vector3(1f, 1f, 2.38f);
	}

	public void SetFocusScale(FocusType type)
	{
		switch (type)
		{
		case FocusType.normal:
			focusScale = defaultFocusScale;
			break;
		case FocusType.far:
			focusScale = farFocusScale;
			break;
		case FocusType.close:
			focusScale = closeFocusScale;
			break;
		}
	}

	public void SetFocusObject(GameObject go, FocusType type, FocusActionType actionType = FocusActionType.none)
	{
		FocusObject = go;
		SetFocusScale(type);
		focusActionType = actionType;
		// Lookat tilts the pivot 25 degrees on x, otherwise 0. Both keep a yaw of -11.5 degrees.
		if (focusActionType == FocusActionType.lookat)
		{
			targetRotation = (base.transform.position - FocusObject.transform.position).normalized;
			SetTargetRotate(new Vector3(25f, -11.5f, 0f));
		}
		else
		{
			targetRotation = Vector3.zero;
			SetTargetRotate(new Vector3(0f, -11.5f, 0f));
		}
		// Resets the rig's own rotation, since orientation comes from the pivot object.
		base.transform.rotation = Quaternion.identity;
	}

	public void ReleaseFocusObject()
	{
		// Clearing the focus lets Update blend back to the targets, with the focus scale reset to
		// normal.
		SetFocusObject(null, FocusType.normal);
	}

	public void SetWhiteIn(bool flag)
	{
		WhiteInObject.SetActive(flag);
	}

	public void EndCameraEff()
	{
		SetWhiteIn(false);
	}

	public void SetTargetPosition(Vector3 pos)
	{
		targetPosition = pos;
	}

	public void SetTargetScale(Vector3 scale)
	{
		targetScale = scale;
	}

	public void SetTargetRotate(Vector3 rot)
	{
		dummyObject.transform.localRotation = Quaternion.Euler(rot);
	}

	public void SetClearFlags(CameraClearFlags flag)
	{
		MainCamera.clearFlags = flag;
	}

	public void SetCameraCullMask(int mask)
	{
		MainCamera.cullingMask = mask;
	}
}
