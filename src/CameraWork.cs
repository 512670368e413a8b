/*
 * A camera rig built from nested transforms (vertical spin, vertical move, horizontal spin, z
 * move) that drives a lower and an upper camera sharing one field of view. Each enabled rig adds
 * itself to a static stack. The last one added is Top and is the only rig whose cameras stay
 * active. RefreshHighlights runs on enable, on disable and after actions change HighlightObjects.
 * It moves requested objects to the TOP_CHAR layer and released ones back to Default, and it sets
 * the backgrounds and the cutoff plane on the top rig.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraWork : MonoBehaviour
{
	/// <summary>
	/// The most recently enabled rig, or null when none is enabled.
	/// </summary>
	public static CameraWork Top
	{
		get
		{
			if (cameraWorks.Count >= 1)
				return cameraWorks[cameraWorks.Count - 1];
			return null;
		}
	}

	public const string Path = "CameraWorks/CameraWork";

	public Camera LowerCamera;
	public Camera UpperCamera;

	public GameObject TransparentBackgroundObject;
	public GameObject OpaqueBackgroundObject;

	[SerializeField]
	GameObject vSpinObject;
	[SerializeField]
	GameObject vMoveObject;
	[SerializeField]
	GameObject hSpinObject;
	[SerializeField]
	GameObject zMoveObject;
	[SerializeField]
	GameObject cameraParentObject;

	[System.NonSerialized]
	public GameObject[] HighlightObjects;
	[System.NonSerialized]
	public bool HighlightIsExclusive;

	GameObject cutoffPlaneObject;

	public static bool IsShowingExclusive
	{
		get { return isShowingExclusive; }
	}

	public float VSpin
	{
		// The getters read localEulerAngles, which Unity reports from 0 to 360, so a value set to
		// -30 reads back as 330.
		get { return vSpinObject.transform.localEulerAngles.y; }
		set
		{
			var euler = vSpinObject.transform.localEulerAngles;
			if (euler.y != value)
			{
				euler.y = value;
				vSpinObject.transform.localEulerAngles = euler;
			}
		}
	}

	public float VMove
	{
		get { return vMoveObject.transform.localPosition.y; }
		set
		{
			var position = vMoveObject.transform.localPosition;
			if (position.y != value)
			{
				position.y = value;
				vMoveObject.transform.localPosition = position;
			}
		}
	}

	public float HSpin
	{
		get { return hSpinObject.transform.localEulerAngles.x; }
		set
		{
			var euler = hSpinObject.transform.localEulerAngles;
			if (euler.x != value)
			{
				euler.x = value;
				hSpinObject.transform.localEulerAngles = euler;
			}
		}
	}

	public float ZMove
	{
		get { return zMoveObject.transform.localPosition.z; }
		set
		{
			var position = zMoveObject.transform.localPosition;
			if (position.z != value)
			{
				position.z = value;
				zMoveObject.transform.localPosition = position;
			}
		}
	}

	public float FieldOfView
	{
		get { return LowerCamera.fieldOfView; }
		set
		{
			if (LowerCamera.fieldOfView != value)
			{
				// Both cameras are set together; the getter reads only LowerCamera.
				LowerCamera.fieldOfView = UpperCamera.fieldOfView = value;
			}
		}
	}

	public bool IsEnabled
	{
		get { return cameraParentObject.activeSelf; }
		set
		{
			cameraParentObject.SetActive(value);
		}
	}

	static List<CameraWork> cameraWorks = new List<CameraWork>();
	static HashSet<GameObject> highlightedObjects = new HashSet<GameObject>();
	static bool isShowingExclusive = false;

	public static void RefreshHighlights()
	{
		// A value of -1 means the top rig was not exclusive, so the merged set from all rigs is
		// used.
		int highlightCount = -1;

		var allHighlightObjects = new HashSet<GameObject>();
		for (int i = cameraWorks.Count - 1; i >= 0; i--)
		{
			if (cameraWorks[i].HighlightObjects != null)
			{
				// Exclusivity counts only on the top rig: its objects alone are highlighted.
				// Exclusive flags on lower rigs are ignored, and their objects are merged with the
				// rest.
				if (cameraWorks[i].HighlightIsExclusive && i == cameraWorks.Count - 1)
				{
					highlightCount = ProcessHighlightObjects(cameraWorks[i].HighlightObjects);
					break;
				}

				foreach (var targetObject in cameraWorks[i].HighlightObjects)
				{
					if (targetObject != null)
					{
						allHighlightObjects.Add(targetObject);
					}
				}
			}
		}

		if (highlightCount == -1)
		{
			// 강조 요청 오브젝트 처리
			highlightCount = ProcessHighlightObjects(allHighlightObjects.ToArray());
		}

		// 인터페이스 표시 여부 처리
		isShowingExclusive = false;
		for (int i = cameraWorks.Count - 1; i >= 0; i--)
		{
			bool isTop = i == cameraWorks.Count - 1;
			// The top rig shows a background and cutoff plane only when at least one non-null
			// object is highlighted. Example: top rig CasterOnly with the caster gives a count of
			// 1, the opaque background, the plane, and isShowingExclusive true; with All it gets
			// the transparent background instead.
			bool shouldShowExclusive = isTop && highlightCount >= 1;

			// Every rig below the top has its cameras turned off.
			cameraWorks[i].IsEnabled = isTop;
			cameraWorks[i].TransparentBackgroundObject.SetActive(shouldShowExclusive && !cameraWorks[i].HighlightIsExclusive);
			cameraWorks[i].OpaqueBackgroundObject.SetActive(shouldShowExclusive && cameraWorks[i].HighlightIsExclusive);
			cameraWorks[i].SetCutoffPlaneEnabled(shouldShowExclusive);

			if(shouldShowExclusive && cameraWorks[i].HighlightIsExclusive)
			{
				isShowingExclusive = true;
			}
		}
	}

	/// <summary>
	/// Returns the number of non-null entries in targetObjects, and a duplicate entry is counted
	/// each time it appears.
	/// </summary>
	static int ProcessHighlightObjects(GameObject[] targetObjects)
	{
		// 이전 리스트와 겹치는 오브젝트를 제외한 나머지는 제거
		int totalHighlights = 0;

		// Objects that are no longer requested leave the set and go back to the Default layer;
		// objects still requested keep their layer.
		highlightedObjects.RemoveWhere((GameObject targetObject) =>
		{
			bool isNewHighLight = false;
			if (targetObjects != null)
			{
				for (int i = 0; i < targetObjects.Length; i++)
				{
					if (targetObjects[i] == targetObject)
					{
						isNewHighLight = true;
						break;
					}
				}
			}

			if (isNewHighLight == false)
			{
				if (highlightedObjects.Remove(targetObject) == true && targetObject != null)
				{
					targetObject.SetLayerRecursively("Default");
				}

				return true;
			}
			else
				return false;
		});

		// 신규 리스트 추가
		if (targetObjects != null)
		{
			foreach (var targetObject in targetObjects)
			{
				if (targetObject == null)
					continue;

				// Add is true only for an object that was not highlighted already, so its layer is
				// set once.
				if (highlightedObjects.Add(targetObject) == true)
				{
					targetObject.SetLayerRecursively("TOP_CHAR");
				}
				++totalHighlights;
			}
		}

		return totalHighlights;
	}

	public static bool IsInterfaceShowable(GameObject gameObject)
	{
		// With no exclusive view, every object is showable; during one, only highlighted objects
		// are.
		return !isShowingExclusive || highlightedObjects.Contains(gameObject);
	}

	void SetCutoffPlaneEnabled(bool enabled)
	{
		// The cutoff plane is taken from the pool only when needed, placed at the world origin,
		// and returned when disabled.
		if (enabled && cutoffPlaneObject == null)
		{
			cutoffPlaneObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("Common/Prefab/cutoff_plane");
			cutoffPlaneObject.transform.position = Vector3.zero;
		}
		else if (!enabled && cutoffPlaneObject != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(cutoffPlaneObject);
			cutoffPlaneObject = null;
		}
	}

	void OnEnable()
	{
		cameraWorks.Add(this);
		RefreshHighlights();
	}

	void OnDisable()
	{
		// Highlight state is cleared and the rig is removed before the refresh, so its objects
		// return to Default and the rig below becomes Top.
		SetCutoffPlaneEnabled(false);

		TransparentBackgroundObject.SetActive(false);
		OpaqueBackgroundObject.SetActive(false);
		HighlightIsExclusive = false;
		HighlightObjects = null;
		cameraWorks.Remove(this);

		RefreshHighlights();
	}

	public void Play(AnimationClip clip)
	{
		// Each call registers the clip under the fixed name "Clip", replacing the one from the
		// previous call.
		var anim = gameObject.GetOrAddComponent<Animation>();

		clip.legacy = true; // 바인딩을 사용하지 않는 Legacy 애니메이션을 정의합니다.

		anim.AddClip(clip, "Clip");// 동일 명칭으로 추가해도 클립만 다르면 다른 애니메이션으로 작용합니다.
		anim.Play("Clip");
	}

	public void Stop()
	{
		var anim = GetComponent<Animation>();
		if (anim != null)
			anim.Stop();
	}

	public void ResetPositions()
	{
		vMoveObject.transform.localPosition = zMoveObject.transform.localPosition = Vector3.zero;
		vSpinObject.transform.localRotation = cameraParentObject.transform.localRotation = hSpinObject.transform.localRotation = Quaternion.identity;
		// Also resets the camera parent's rotation, which SyncWith does not copy; 60 is the field
		// of view restored.
		UpperCamera.fieldOfView = LowerCamera.fieldOfView = 60f;
	}

	/// <summary>
	/// Copies the moving parts, the field of view and the rig's world pose from source.
	/// </summary>
	public void SyncWith(CameraWork source)
	{
		vMoveObject.transform.localPosition = source.vMoveObject.transform.localPosition;
		vSpinObject.transform.localRotation = source.vSpinObject.transform.localRotation;
		hSpinObject.transform.localRotation = source.hSpinObject.transform.localRotation;
		zMoveObject.transform.localPosition = source.zMoveObject.transform.localPosition;
		FieldOfView = source.FieldOfView;

		transform.position = source.transform.position;
		transform.rotation = source.transform.rotation;
	}
}
