/*
 * Drives the quest world map view. Awake turns this object into the map camera, and OnLoading
 * places a pooled cloud overlay, loads, instantiates and measures the world map, and then
 * subscribes to InputManager. Drags pan the camera over the XZ plane within limits that
 * InitCameraViewArea derives once from the map bounds and raycasts through the view corners; those
 * limits stay zero until it runs. Release returns the cloud, destroys this object and removes the
 * input handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestMapManager : MonoSingleton<QuestMapManager>
{
    #region Cloud
    Camera cameraComponent;
    public Camera Camera { get { return cameraComponent; } }

    GameObject cloudObject;
    Material cloudMaterial;
    public WorldMapManager WorldMapManager;

    const float MultiplyDelta = 1.4f;
    const float YMultiplyDelta = 2.8f;
    /// <summary>
    /// Starts outside the -1..1 range, so the first assignment always differs and applies.
    /// </summary>
    float cloudDelta = -100;
    public float CloudDelta
    {
        get
        {
            return cloudDelta;
        }

        set
        {
            value = Mathf.Clamp(value, -1, 1);

            if (cloudDelta != value)
            {
                // The clamped value drives both fade and depth: alpha is 1 - |InQuad(value)|, and
                // value*0.5+0.5 maps -1..1 onto 0..1 before it is eased into the Lerp between 0.15
                // and 0.5.
                Color color = cloudMaterial.color;
                color.a = 1 - Mathf.Abs(value.InQuad());
                cloudMaterial.color = color;

                cloudObject.transform.localPosition = new Vector3(0, 0, Mathf.Lerp(0.15f, 0.5f, (value * 0.5f + 0.5f).InOutQuad()));
                cloudDelta = value;
                // Below alpha 0.001 the cloud is switched off rather than drawn fully transparent.
                cloudObject.SetActive(color.a >= 0.001f);
            }
        }
    }
    #endregion

    #region World Bounds
    GameObject worldMapObject;

    private bool isEnabled = true;
    public bool IsEnabled { get { return isEnabled; } }

    Bounds worldBounds;
    #endregion
    
    void Awake()
    {
        // Add Camera Component
        cameraComponent = gameObject.AddComponent<Camera>();
        gameObject.AddComponent<UICamera>();

        // Environment Setting
        cameraComponent.backgroundColor = Color.black;
        cameraComponent.allowMSAA = false;
        cameraComponent.allowHDR = false;
        cameraComponent.nearClipPlane = 0.1f;
    }

    public IEnumerator OnLoading()
    {
        // Clouds
        cloudObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/QuestMapCloud");
        cloudObject.transform.localRotation = Quaternion.identity;
        cloudObject.transform.localScale = new Vector3(2.4f, 1.20f, 1);
        cloudObject.transform.parent = transform;
        // Renderer.material gives this renderer its own material instance, so fading touches only
        // this cloud; it must be set before CloudDelta, whose setter writes to it.
        cloudMaterial = cloudObject.GetComponent<Renderer>().material;
        CloudDelta = 1;

        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>("WorldMap/Questmap_World.prefab", x =>
        {
            WorldMapLoadComplete(x);
        });

        // Handlers are added only after the map load has been awaited.
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent += OnPreEvent;
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning += OnPanning;

        yield return null;
    }

    void WorldMapLoadComplete(GameObject loadedWorldMap)
    {
        Debug.Log("WorldMapLoadComplete : " + loadedWorldMap.name);
        worldMapObject = Instantiate(loadedWorldMap);
        // WorldMapManager 추가
        WorldMapManager = worldMapObject.GetOrAddComponent<WorldMapManager>();
        if (WorldMapManager != null) WorldMapManager.Set(worldMapObject, Camera);

        // Bounds cover the renderer of every MeshFilter under the map, so maps built from
        // several chunks or child meshes are measured whole.
        worldBounds = new Bounds(worldMapObject.transform.position, Vector3.zero);
        var componets = worldMapObject.GetComponentsInChildren<MeshFilter>();
        foreach (var c in componets)
        {
            Renderer meshRenderer = c != null ? c.GetComponent<Renderer>() : null;
            if (meshRenderer != null)
            {
                worldBounds.Encapsulate(meshRenderer.bounds);
            }
        }


        GlobalUtils.SetCustomShader(worldMapObject);

        // InitCameraViewArea
        QuestAreaSelectScreen areaSelectScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaSelectScreen>();
        if (areaSelectScreen != null)
        {
            // The screen calls this later; its raycasts need the instantiated map's colliders.
            areaSelectScreen.CBInitCameraViewArea = InitCameraViewArea;
        }

        Debug.Log(worldBounds.min);
        Debug.Log(worldBounds.max);
    }

    public void Release()
    {
        if (cloudObject != null)
        {
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(cloudObject);
            cloudObject = null;
        }
        // Destroy takes effect at the end of the frame, so the unsubscribes below still run.
        Destroy(MonoSingleton<QuestMapManager>.Instance.gameObject);
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPreEvent -= OnPreEvent;
        MonoSingletonDontDestroyed<InputManager>.Instance.OnPanning -= OnPanning;
    }

    void OnPreEvent(InputManager.PreInputArguments arguments)
    {
        // Cancels input while the pointer is over NGUI UI, so touches on panels do not pan the
        // map.
        if (arguments.Cancel == false && UICamera.isOverUI) arguments.Cancel = true;
    }

    void OnPanning(Vector2 pan)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            return;
        }

        // Check Enable
        if (IsEnabled == false) return;

        // World에 Pan
        var diff = Camera.ScreenToWorldPoint(ConvertTouchPoint(pan)) - Camera.ScreenToWorldPoint(ConvertTouchPoint(Vector2.zero));
        diff.x = diff.x * MultiplyDelta;
        diff.y = 0;
        diff.z = diff.z * MultiplyDelta;

        // Default Position
        diff += Camera.gameObject.transform.position;

        // Each bound is inset by fTextureSpace: with liimtX 5, x stays in [-4.7, 4.7]; with
        // limitZMin 3 and limitZMax 4, z stays in [-2.7, 3.7].
        diff.x = Mathf.Clamp(diff.x, -liimtX + fTextureSpace, liimtX - fTextureSpace);
        diff.z = Mathf.Clamp(diff.z, -limitZMin + fTextureSpace, limitZMax - fTextureSpace);
        Camera.gameObject.transform.position = diff;
    }

    #region ConvertTool
    Vector3 ConvertTouchPoint(Vector3 touchPoint)
    {
        Vector3 convertPoint = touchPoint;
        convertPoint.y *= YMultiplyDelta;
        // The camera's height becomes the projection depth, which reaches the y 0 plane when the
        // camera looks straight down.
        convertPoint.z = Camera.transform.position.y;

        return convertPoint;
    }
    #endregion

    #region Enable
    public void EnableInput(bool flag)
    {
        isEnabled = flag;
    }
    #endregion

#region QUESTMAP2
    private bool m_isInitCameraArea = false;
    private float liimtX;
    private float limitZMax;
    private float limitZMin;
    public float fCameraAreaWidth;
    public float fCameraAreaHeight;
    private const float fTextureSpace = 0.3f;
    
    public void InitCameraViewArea()
    {
        if (m_isInitCameraArea)
        {
            return;
        }
        m_isInitCameraArea = true;

        Vector3 TopLeft = GetCameraEdge(new Vector3(0f,1f,0f));
        Vector3 TopRight = GetCameraEdge(new Vector3(1f, 1f, 0f));
        Vector3 BottomLeft = GetCameraEdge(new Vector3(0f, 0f, 0f));
        Vector3 BottomRight = GetCameraEdge(new Vector3(1f, 0f, 0f));

        Vector3 Pos = Camera.transform.position;
        Vector3 worldBoundsSize = worldBounds.max - worldBounds.min;

        // Width comes from the top edge of the view. Map bounds 20 wide with a top edge 8 wide
        // give liimtX 6; depth 30 with camera z 0, bottom edge z -10 and top edge z 6 give
        // limitZMax 5 and limitZMin 9.
        liimtX = (worldBoundsSize.x - Mathf.Abs(TopLeft.x - TopRight.x))*0.5f;
        limitZMax = worldBoundsSize.z*0.5f - Mathf.Abs(Pos.z - BottomLeft.z);
        limitZMin = worldBoundsSize.z * 0.5f - Mathf.Abs(TopLeft.z - Pos.z);
    }

    public Vector3 GetCameraEdge(Vector3 vViewPortPosition)
    {
        Ray ray = Camera.ViewportPointToRay(vViewPortPosition);
        RaycastHit rayhit;
        if (Physics.Raycast(ray, out rayhit))
        {
            if (rayhit.collider.gameObject != null)
            {
                return rayhit.point;
            }
        }

        // A ray that hits no collider yields the world origin, which then enters the limit
        // arithmetic as that corner.
        return Vector3.zero;
    }
#endregion
}
