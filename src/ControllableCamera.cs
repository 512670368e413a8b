/*
 * Orbits the camera around OriginObject at an angle and an absolute height, driven either by
 * panning input or by a looping automatic sweep. Input arrives through InputManager handlers that
 * OnEnable registers and OnDisable removes. LateUpdate advances the sweep when it is active, then
 * places the camera every frame through UpdatePosition. StartAutoHandle sets the sweep's start and
 * target values before the sweep runs.
 */
using UnityEngine;

public class ControllableCamera : MonoBehaviour
{
    private const float minimumY = 3.5f;
    private const float maximumY = 17f;

    private const float mininumDistance = 9f;
    private const float maximumDistance = 16f;

    private const float offsetY = 1f;

    public GameObject OriginObject;

    /// <summary>
    /// Angle in radians around OriginObject on the XZ plane; 90 degrees puts the camera on the +Z
    /// side.
    /// </summary>
    private float currentAngle = 90 * Mathf.Deg2Rad;
    private float currentHeight = minimumY;

    private bool isAutoHandling = false;
    private float handleDelta = 0f;
    private float startAngle;
    private float startHeight;
    private float targetAngle;
    private float targetHeight;

    private void OnEnable()
    {
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent += OnPreEvent;
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning += OnPanning;
    }

    public void OnDisable()
    {
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent -= OnPreEvent;
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning -= OnPanning;
    }

    private void LateUpdate()
    {
        if (isAutoHandling)
        {
            // One full sweep cycle takes 18.7 seconds, after which it wraps around and repeats.
            handleDelta += Time.deltaTime / 18.7f;

            if (handleDelta >= 1f)
            {
                handleDelta -= 1;
            }

            // Rises from 0 to 1 over phase 0 to 0.46, stays at 1 until 0.5, falls back to 0 by
            // 0.96, then stays at 0, so the camera moves to the target and back.
            var lerpValue = Mathf.InverseLerp(0f, 0.46f, handleDelta) - Mathf.InverseLerp(0.5f, 0.96f, handleDelta);

            currentAngle = Mathf.Lerp(startAngle, targetAngle, lerpValue);
            currentHeight = Mathf.Lerp(startHeight, targetHeight, lerpValue);
        }

        UpdatePosition();
    }

    private void OnPreEvent(InputManager.PreInputArguments arguments)
    {
        // Input over NGUI is cancelled so it does not move the camera. Any other input stops the
        // sweep, including input another handler has already cancelled.
        if (!arguments.Cancel && UICamera.isOverUI)
        {
            arguments.Cancel = true;
        }
        else
        {
            isAutoHandling = false;
        }
    }

    private void OnPanning(Vector2 pan)
    {
        currentAngle += pan.x * Mathf.Deg2Rad * 0.25f;
        // A horizontal pan of 4 units turns the camera 1 degree. Height changes by 0.08 per unit
        // and is clamped to 3.5..17.
        currentHeight = Mathf.Clamp(currentHeight + pan.y * 0.08f, minimumY, maximumY);
    }

    public void UpdatePosition()
    {
        // Distance grows with height: 3.5 gives 9, 17 gives 16, and 10.25 (the midpoint) gives
        // 12.5.
        var distance = Mathf.Lerp(mininumDistance, maximumDistance, Mathf.InverseLerp(minimumY, maximumY, currentHeight));

        var targetPosition = OriginObject.transform.position;
        var originPosition = OriginObject.transform.position;

        targetPosition.x += Mathf.Cos(currentAngle) * distance;
        targetPosition.y = currentHeight;
        targetPosition.z += Mathf.Sin(currentAngle) * distance;

        // Looks at a point 1 unit above the origin; the rotation faces toward it along the
        // offset.
        originPosition.y += offsetY;

        transform.position = targetPosition;
        transform.rotation = Quaternion.LookRotation(originPosition - targetPosition);
    }

    public void StartAutoHandle()
    {
        isAutoHandling = true;
        handleDelta = 0f;

        targetAngle = currentAngle + UnityEngine.Random.Range(-0.6f, 0.2f);
        targetHeight = currentHeight;

        // At lerp value 0 the camera sits 0.9 rad past the target and 0.1 higher. The target is a
        // random -0.6..0.2 rad away from the current angle.
        startAngle = targetAngle + 0.9f;
        startHeight = targetHeight + 0.1f;
    }

    public void StopAutoHandle()
    {
        isAutoHandling = false;
    }

    /// <summary>
    /// Restarts the sweep cycle from phase 0 and keeps the current start and target.
    /// </summary>
    public void ResetAutoHandle()
    {
        handleDelta = 0f;
    }
}
