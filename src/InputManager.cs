using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Touch input for the 3D views. A touch first goes to OnPreEvent, where a listener may cancel it
/// (e.g. because it started over the UI); a cancelled touch pans, pinches and clicks nothing.
/// One finger pans (OnPanning, screen pixels moved this frame); two fingers pinch (OnPinching,
/// the distance now over the distance last frame, above 1 when spreading) and rotate
/// (OnRotating, degrees turned this frame). A touch released without moving is a click; one held
/// still for HoldTime is a hold.
/// </summary>
public class InputManager : MonoSingletonDontDestroyed<InputManager>
{
	public class PreInputArguments
	{
		public bool Cancel;
	}

	/// <summary>Pixels a touch may move and still count as a click or hold.</summary>
	private const float MoveThreshold = 10f;

	/// <summary>Seconds a still touch takes to become a hold.</summary>
	private const float HoldTime = 0.5f;

	public event Action<PreInputArguments> OnPreEvent;
	public event Action<Vector2> OnPanning;
	public event Action<float> OnPinching;
	public event Action<float> OnRotating;

	private bool isPressed;
	private bool isCancelled;
	private bool isMoved;
	private bool isClicked;
	private bool isReleased;
	private bool isHolded;
	private bool holdReported;
	private float pressTime;
	private Vector2 pressPosition;
	private Vector2 lastPosition;
	private float lastPinchDistance;
	private Vector2 lastPinchDirection;

	public IEnumerator Initialize()
	{
		isPressed = false;
		isCancelled = false;
		yield break;
	}

	private void Update()
	{
		isClicked = false;
		isReleased = false;
		isHolded = false;

		int count = Input.touchCount;
		if (count == 0)
		{
			if (isPressed)
			{
				isPressed = false;
				isReleased = true;
				isClicked = !isCancelled && !isMoved;
			}
			lastPinchDistance = 0f;
			return;
		}

		Vector2 position = Input.GetTouch(0).position;
		if (!isPressed)
		{
			isPressed = true;
			isCancelled = false;
			isMoved = false;
			holdReported = false;
			pressTime = Time.realtimeSinceStartup;
			pressPosition = position;
			lastPosition = position;

			PreInputArguments arguments = new PreInputArguments();
			if (OnPreEvent != null) OnPreEvent(arguments);
			isCancelled = arguments.Cancel;
		}

		if (count >= 2)
		{
			isMoved = true;
			Vector2 direction = Input.GetTouch(1).position - position;
			float distance = direction.magnitude;
			if (!isCancelled && lastPinchDistance > 0f)
			{
				if (OnPinching != null && distance > 0f) OnPinching(distance / lastPinchDistance);
				if (OnRotating != null) OnRotating(Mathf.Atan2(lastPinchDirection.x * direction.y - lastPinchDirection.y * direction.x, lastPinchDirection.x * direction.x + lastPinchDirection.y * direction.y) * Mathf.Rad2Deg);
			}
			lastPinchDistance = distance;
			lastPinchDirection = direction;
			lastPosition = position;
			return;
		}
		lastPinchDistance = 0f;

		Vector2 delta = position - lastPosition;
		lastPosition = position;
		if ((position - pressPosition).magnitude > MoveThreshold)
		{
			isMoved = true;
		}
		if (!isCancelled && delta != Vector2.zero && OnPanning != null)
		{
			OnPanning(delta);
		}
		if (!isCancelled && !isMoved && !holdReported && Time.realtimeSinceStartup - pressTime >= HoldTime)
		{
			holdReported = true;
			isHolded = true;
		}
	}

	/// <summary>True on the frame a touch that neither moved nor was cancelled is released.</summary>
	public bool IsClicked()
	{
		return isClicked;
	}

	/// <summary>True on the frame a still touch has been held for HoldTime.</summary>
	public bool IsHolded(int index)
	{
		return isHolded;
	}

	/// <summary>True on the frame the last finger is lifted.</summary>
	public bool IsReleased(int index)
	{
		return isReleased;
	}

	/// <summary>Where the current (or last) touch began.</summary>
	public Vector2 IsPressedPos(int index)
	{
		return pressPosition;
	}

	public Vector2 Position(int index)
	{
		return index < Input.touchCount ? Input.GetTouch(index).position : lastPosition;
	}

	public int Count()
	{
		return Input.touchCount;
	}

	/// <summary>Ends the current touch's pans, pinches and click.</summary>
	public void Cancel()
	{
		isCancelled = true;
	}

	/// <summary>What the main camera sees under the touch.</summary>
	public RaycastHit RaycastHit(int index)
	{
		RaycastHit hit = new RaycastHit();
		Camera camera = Camera.main;
		if (camera == null) return hit;

		Ray ray = camera.ViewportPointToRay(camera.ScreenToViewportPoint(Position(index)));
		Physics.Raycast(ray, out hit);
		return hit;
	}
}
