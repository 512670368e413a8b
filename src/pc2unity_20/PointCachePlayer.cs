/*
 * Plays a vertex animation stored as one Unity Mesh per frame on this object's MeshFilter, and can
 * build those frames at runtime from an OBJ file plus a point-cache file. LateUpdate, which also
 * runs in edit mode, advances the float Frame from elapsed time according to PlaybackMode, clamps
 * MinFrame, MaxFrame and Frame to valid indices of Frames, then shows that frame and can mirror it
 * onto an existing MeshCollider. ImportRuntime fills Frames by building an ObjData reference mesh
 * and feeding it each point-cache frame, calling ApplyAO per frame when EnableAO is set. ApplyAO
 * raycasts against a MeshCollider from each polygon centre, keeps occlusion on the ObjData
 * polygons and normals, and writes it into vertex colour alpha. The remaining members report
 * statistics, fill in default materials and compute bounds over all frames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace pc2unity_20
{
    /// <summary>
    /// ExecuteInEditMode makes LateUpdate run in the editor too, so changing Frame in the Inspector
    /// shows that frame without entering Play mode; timed playback itself only happens while the
    /// application is playing.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class PointCachePlayer:MonoBehaviour
    {
        /// <summary>
        /// Loop wraps from MaxFrame back to MinFrame, PingPong bounces between them, and Manually
        /// stops adding elapsed time, so Frame is not moved by the timer and changes only when set
        /// from outside.
        /// </summary>
        public PlaybackTypeEnum PlaybackMode = PlaybackTypeEnum.PingPong;
        /// <summary>
        /// Turned into a per-frame duration of 1/FramesPerSecond on every play-mode LateUpdate; at
        /// 30 that is about 0.0333 s.
        /// </summary>
        public float FramesPerSecond = 30;

        /// <summary>
        /// Either +1 or -1; only PingPong sets it to -1, and Loop forces it back to +1 on every
        /// update.
        /// </summary>
        private int playbackDirection = 1;


        private MeshFilter _mf = null;
        private MeshCollider _mc = null;
        private MeshRenderer _mr = null;

        public Mesh CurrentFrameMesh;



        /// <summary>
        /// One mesh per animation frame, indexed by (int)Frame. ImportRuntime replaces the whole
        /// array at once; it starts empty, which FramesIsEmpty reports as true.
        /// </summary>
        public Mesh[] Frames = new Mesh[0];

        /// <summary>
        /// MinFrame and MaxFrame bound the played range; LateUpdate clamps both into
        /// 0..Frames.Length-1 on every call, in edit mode as well.
        /// </summary>
        public int MinFrame;
        public int MaxFrame;
        /// <summary>
        /// Stored as a float, but LateUpdate floors it after clamping, so between updates it holds
        /// a whole frame index.
        /// </summary>
        public float Frame;

        /// <summary>
        /// Seconds gathered since the last frame step; it is reset to 0 after each step, so any
        /// leftover fraction of a frame is dropped rather than carried over.
        /// </summary>
        float timer;
        float frameDuration;

        /// <summary>
        /// When set, LateUpdate copies the shown frame into the MeshCollider if the object already
        /// has one; this flag never adds a collider.
        /// </summary>
        public bool UpdateMeshColliderIfExist = true;

        public bool ShowImportSettingsUI;
        public bool ShowObjInfo;
        public bool ShowPcInfo;

        public ResntObjFile ResentObj = new ResntObjFile();
        public ResentPCfile ResentPC = new ResentPCfile();

        /// <summary>
        /// Text rebuilt by UpdateStatistic from the first frame only.
        /// </summary>
        public string Statistic = "<no frames>";

        #region PlaybackSettings
        public int TabChoise = 0;
        public string ResentOutputFile;
        /// <summary>
        /// SwapYZAxis, SmoothingGroupImportMode, FlipNormals, PivotOffset and ScaleFactor are all
        /// passed to the ObjData constructor by ImportRuntime, so they take effect only on the next
        /// import.
        /// </summary>
        public bool SwapYZAxis = false;
        public SmoothingGroupImportModeEnum SmoothingGroupImportMode = SmoothingGroupImportModeEnum.obj_settings;


        public bool FlipNormals = false;
        public Vector3 PivotOffset = Vector3.zero;
        public float ScaleFactor = 1;

        public int importFromFrame = 0;
        public int importToFrame = 7777;
        #endregion

        #region AO
        /// <summary>
        /// When true, ImportRuntime runs ApplyAO on every imported frame.
        /// </summary>
        public bool EnableAO = false;
        public bool ShowAOGizmos;
        public AOQualityEnum AOQuality;
        /// <summary>
        /// Number of extra polygon-to-normal averaging rounds in ApplyAO; 0 keeps the raw raycast
        /// values, and each round spreads occlusion one step further across neighbouring polygons.
        /// </summary>
        public int SmoothAOIterations = 1;
        /// <summary>
        /// Distance the ray origin is pushed out along the polygon normal before casting, used both
        /// by ApplyAO and by the gizmo lines.
        /// </summary>
        public float AOOffset = 0.1f;
        /// <summary>
        /// Maximum ray length and falloff divisor: a hit at distance d counts (1 - d/AORadius) of
        /// its share, so with 10 a hit at 2.5 counts 0.75 and a hit at 10 counts nothing.
        /// </summary>
        public float AORadius = 10f;
        /// <summary>
        /// Multiplies each normal's AO when it is written to vertex colour alpha; it does not
        /// change the stored AO.
        /// </summary>
        public float AOIntensity = 1f;

        /// <summary>
        /// Ray direction sets for ApplyAO, picked by AOQuality; this one is used for Ultra. Each
        /// set is given in a local frame that ApplyAO rotates so +Z lies along the polygon normal,
        /// and every set starts with (0,0,1), so one ray always goes straight along the normal.
        /// Larger sets cast more rays per polygon, each weighted by 1/length.
        /// </summary>
        public static readonly Vector3[] aoDirs_126 = new Vector3[] {
            new Vector3(0,0,1),
            new Vector3(0.894427f,0,0.447213995f),
            new Vector3(0.276393014f,0.850650966f,0.447213995f),
            new Vector3(-0.723606944f,0.525730968f,0.447213995f),
            new Vector3(-0.723606944f,-0.525730968f,0.447213995f),
            new Vector3(0.276393014f,-0.850650966f,0.447213995f),
            new Vector3(0.219625041f,0,0.975584030f),
            new Vector3(0.428524971f,0,0.903530061f),
            new Vector3(0.616499960f,0,0.787354946f),
            new Vector3(0.774369955f,0,0.632732987f),
            new Vector3(0.0678678006f,0.208874986f,0.975584030f),
            new Vector3(0.132421002f,0.407550960f,0.903530061f),
            new Vector3(0.190509006f,0.586325943f,0.787354946f),
            new Vector3(0.239294007f,0.736469924f,0.632732987f),
            new Vector3(-0.177680004f,0.129091996f,0.975584030f),
            new Vector3(-0.346683949f,0.251881033f,0.903530061f),
            new Vector3(-0.498759001f,0.362369001f,0.787354946f),
            new Vector3(-0.626479030f,0.455162942f,0.632732987f),
            new Vector3(-0.177680004f,-0.129091996f,0.975584030f),
            new Vector3(-0.346683949f,-0.251881033f,0.903530061f),
            new Vector3(-0.498759001f,-0.362369001f,0.787354946f),
            new Vector3(-0.626479030f,-0.455162942f,0.632732987f),
            new Vector3(0.0678678006f,-0.208874986f,0.975584030f),
            new Vector3(0.132422f,-0.407550960f,0.903530061f),
            new Vector3(0.190509006f,-0.586325943f,0.787354946f),
            new Vector3(0.239294007f,-0.736469924f,0.632732987f),
            new Vector3(0.842237949f,0.208874986f,0.496997029f),
            new Vector3(0.748921037f,0.407550960f,0.522511959f),
            new Vector3(0.619033992f,0.586325943f,0.522511959f),
            new Vector3(0.458917975f,0.736469924f,0.496997029f),
            new Vector3(0.0616133995f,0.865562022f,0.496997029f),
            new Vector3(-0.156174973f,0.838206947f,0.522511959f),
            new Vector3(-0.366336942f,0.769920945f,0.522511959f),
            new Vector3(-0.558611035f,0.664039016f,0.496997029f),
            new Vector3(-0.804159045f,0.326071023f,0.496997029f),
            new Vector3(-0.845443010f,0.110489002f,0.522511959f),
            new Vector3(-0.845443010f,-0.110489002f,0.522511959f),
            new Vector3(-0.804159045f,-0.326071023f,0.496997029f),
            new Vector3(-0.558611035f,-0.664039016f,0.496997029f),
            new Vector3(-0.366336942f,-0.769920945f,0.522511959f),
            new Vector3(-0.156174973f,-0.838206947f,0.522511959f),
            new Vector3(0.0616134997f,-0.865562022f,0.496997029f),
            new Vector3(0.458917975f,-0.736469924f,0.496997029f),
            new Vector3(0.619033992f,-0.586325943f,0.522511959f),
            new Vector3(0.748921037f,-0.407550960f,0.522511959f),
            new Vector3(0.842237949f,-0.208874986f,0.496997029f),
            new Vector3(0.952049971f,0.129091996f,0.277373015f),
            new Vector3(0.963184059f,0.251881033f,0.0939873979f),
            new Vector3(0.171426013f,0.945344985f,0.277373015f),
            new Vector3(0.0580873974f,0.993876934f,0.0939873979f),
            new Vector3(-0.846102953f,0.455162942f,0.277373015f),
            new Vector3(-0.927284002f,0.362369001f,0.0939873979f),
            new Vector3(-0.694345951f,-0.664039016f,0.277373015f),
            new Vector3(-0.631180048f,-0.769920945f,0.0939873979f),
            new Vector3(0.416973978f,-0.865562022f,0.277373015f),
            new Vector3(0.537193000f,-0.838206f,0.0939873979f),
            new Vector3(0.952049971f,-0.129091996f,0.277373015f),
            new Vector3(0.963184059f,-0.251880974f,0.0939873979f),
            new Vector3(0.416973978f,0.865562022f,0.277373015f),
            new Vector3(0.537193000f,0.838206947f,0.0939873979f),
            new Vector3(-0.694345951f,0.664039016f,0.277373015f),
            new Vector3(-0.631180048f,0.769920945f,0.0939873979f),
            new Vector3(-0.846102953f,-0.455162942f,0.277373015f),
            new Vector3(-0.927284002f,-0.36237f,0.0939873979f),
            new Vector3(0.171426013f,-0.945344985f,0.277373015f),
            new Vector3(0.0580874979f,-0.993876934f,0.0939873979f),
            new Vector3(0.289817005f,0.210565015f,0.933631957f),
            new Vector3(0.502093017f,0.212398989f,0.838326037f),
            new Vector3(0.357157981f,0.411883950f,0.838326037f),
            new Vector3(0.690989971f,0.212688013f,0.690867007f),
            new Vector3(0.569212973f,0.413557023f,0.710610032f),
            new Vector3(0.415805995f,0.591445982f,0.690867007f),
            new Vector3(-0.110699998f,0.340700984f,0.933631957f),
            new Vector3(-0.0468480997f,0.543152988f,0.838326037f),
            new Vector3(-0.281356961f,0.466957003f,0.838326037f),
            new Vector3(0.0112493001f,0.722894967f,0.690867007f),
            new Vector3(-0.217419997f,0.669149995f,0.710610032f),
            new Vector3(-0.434007972f,0.578222036f,0.690867007f),
            new Vector3(-0.358234017f,0,0.933631957f),
            new Vector3(-0.531046033f,0.123288004f,0.838326037f),
            new Vector3(-0.531046033f,-0.123288993f,0.838326037f),
            new Vector3(-0.684038043f,0.234084994f,0.690867007f),
            new Vector3(-0.703586042f,0,0.710610032f),
            new Vector3(-0.684038043f,-0.234086007f,0.690867007f),
            new Vector3(-0.110699998f,-0.340700984f,0.933631957f),
            new Vector3(-0.281356961f,-0.466957003f,0.838326037f),
            new Vector3(-0.046848f,-0.543152988f,0.838326037f),
            new Vector3(-0.434007972f,-0.578222036f,0.690867007f),
            new Vector3(-0.217419997f,-0.669149995f,0.710610032f),
            new Vector3(0.0112493998f,-0.722894967f,0.690867007f),
            new Vector3(0.289817005f,-0.210565015f,0.933631957f),
            new Vector3(0.357157981f,-0.411883950f,0.838326037f),
            new Vector3(0.502093017f,-0.212398989f,0.838326037f),
            new Vector3(0.415805995f,-0.591445982f,0.690867007f),
            new Vector3(0.569212973f,-0.413557023f,0.710610032f),
            new Vector3(0.690989971f,-0.212688013f,0.690867007f),
            new Vector3(0.995272934f,0,0.097118704f),
            new Vector3(0.307556003f,0.946560979f,0.097118704f),
            new Vector3(-0.805193007f,0.585006952f,0.097118704f),
            new Vector3(-0.805193007f,-0.585006952f,0.097118704f),
            new Vector3(0.307556003f,-0.946560979f,0.097118704f),
            new Vector3(0.726285040f,0.680069983f,0.100071996f),
            new Vector3(0.871219873f,0.480584979f,0.100071996f),
            new Vector3(0.609810948f,0.732399046f,0.302857012f),
            new Vector3(0.768761992f,0.558537960f,0.311511993f),
            new Vector3(0.884994984f,0.353641003f,0.302857012f),
            new Vector3(-0.422350973f,0.900891960f,0.100071996f),
            new Vector3(-0.187842029f,0.977087975f,0.100071996f),
            new Vector3(-0.508110940f,0.806288004f,0.302857012f),
            new Vector3(-0.293641031f,0.903733969f,0.311511993f),
            new Vector3(-0.062854f,0.950960994f,0.302857012f),
            new Vector3(-0.987312019f,-0.123288993f,0.100071996f),
            new Vector3(-0.987312019f,0.123288004f,0.100071996f),
            new Vector3(-0.923840940f,-0.234086007f,0.302857012f),
            new Vector3(-0.950242043f,0,0.311511993f),
            new Vector3(-0.923840940f,0.234084994f,0.302857012f),
            new Vector3(-0.187842029f,-0.977087975f,0.100071996f),
            new Vector3(-0.422350973f,-0.900891960f,0.100071996f),
            new Vector3(-0.0628538951f,-0.950960994f,0.302857012f),
            new Vector3(-0.293641031f,-0.903733969f,0.311511993f),
            new Vector3(-0.508110940f,-0.806288004f,0.302857012f),
            new Vector3(0.871219873f,-0.480584979f,0.100071996f),
            new Vector3(0.726285040f,-0.680069983f,0.100071996f),
            new Vector3(0.884994984f,-0.353641003f,0.302857012f),
            new Vector3(0.768762052f,-0.558537960f,0.311511993f),
            new Vector3(0.609810948f,-0.732399046f,0.302857012f)
       };

        /// <summary>
        /// Used when AOQuality is Hight.
        /// </summary>
        public static readonly Vector3[] aoDirs_91 = new Vector3[] {
            new Vector3(0,0,1),
            new Vector3(0.894684970f,0,0.446697026f),
            new Vector3(0.276473015f,0.850896001f,0.446697026f),
            new Vector3(-0.723815978f,0.525882959f,0.446697026f),
            new Vector3(-0.723815978f,-0.525882959f,0.446697026f),
            new Vector3(0.276473015f,-0.850896001f,0.446697026f),
            new Vector3(0.287684023f,0,0.957725048f),
            new Vector3(0.544623017f,0,0.838681042f),
            new Vector3(0.749912977f,0,0.661537051f),
            new Vector3(0.0888992995f,0.273603976f,0.957725048f),
            new Vector3(0.168298006f,0.517966986f,0.838681042f),
            new Vector3(0.231736001f,0.713208973f,0.661537051f),
            new Vector3(-0.232741996f,0.169097003f,0.957725048f),
            new Vector3(-0.440608978f,0.320120990f,0.838681042f),
            new Vector3(-0.606691957f,0.440788031f,0.661537051f),
            new Vector3(-0.232741996f,-0.169097003f,0.957725048f),
            new Vector3(-0.440608978f,-0.320120990f,0.838681042f),
            new Vector3(-0.606691957f,-0.440788031f,0.661537051f),
            new Vector3(0.0888993964f,-0.273603976f,0.957725048f),
            new Vector3(0.168298006f,-0.517966986f,0.838681042f),
            new Vector3(0.231736001f,-0.713208973f,0.661537051f),
            new Vector3(0.825322032f,0.260746002f,0.500853956f),
            new Vector3(0.691265941f,0.502233982f,0.519530952f),
            new Vector3(0.503022969f,0.704352975f,0.500853956f),
            new Vector3(0.00705452077f,0.865503013f,0.500853956f),
            new Vector3(-0.264040023f,0.812631965f,0.519530952f),
            new Vector3(-0.514437020f,0.696059942f,0.500853956f),
            new Vector3(-0.820961952f,0.274164009f,0.500853956f),
            new Vector3(-0.854451981f,0,0.519530952f),
            new Vector3(-0.820961952f,-0.274164009f,0.500853956f),
            new Vector3(-0.514437020f,-0.696059942f,0.500853956f),
            new Vector3(-0.264040023f,-0.812631965f,0.519530952f),
            new Vector3(0.00705465022f,-0.865503013f,0.500853956f),
            new Vector3(0.503022969f,-0.704352975f,0.500853956f),
            new Vector3(0.691265941f,-0.502233982f,0.519530952f),
            new Vector3(0.825322032f,-0.260746002f,0.500853956f),
            new Vector3(0.954427004f,0.159814000f,0.252048999f),
            new Vector3(0.950131059f,0.308715999f,0.0441131964f),
            new Vector3(0.142941997f,0.957098961f,0.252048999f),
            new Vector3(0,0.999027014f,0.0441131964f),
            new Vector3(-0.866083980f,0.431705981f,0.252048999f),
            new Vector3(-0.950131059f,0.308715999f,0.0441131964f),
            new Vector3(-0.678210974f,-0.690290034f,0.252048999f),
            new Vector3(-0.587213039f,-0.808229029f,0.0441131964f),
            new Vector3(0.446926057f,-0.858329058f,0.252048999f),
            new Vector3(0.587212980f,-0.808229029f,0.0441131964f),
            new Vector3(0.954427004f,-0.159814000f,0.252048999f),
            new Vector3(0.950131059f,-0.308715999f,0.0441131964f),
            new Vector3(0.446926057f,0.858329058f,0.252048999f),
            new Vector3(0.587212980f,0.808229983f,0.0441131964f),
            new Vector3(-0.678210974f,0.690290034f,0.252048999f),
            new Vector3(-0.587213039f,0.808229029f,0.0441131964f),
            new Vector3(-0.866083980f,-0.431705981f,0.252048999f),
            new Vector3(-0.950131059f,-0.308715999f,0.0441131964f),
            new Vector3(0.142941997f,-0.957098961f,0.252048999f),
            new Vector3(0,-0.999027014f,0.0441131964f),
            new Vector3(0.377049029f,0.273942024f,0.884754002f),
            new Vector3(0.631774008f,0.270635009f,0.726373017f),
            new Vector3(0.452617943f,0.517222047f,0.726373017f),
            new Vector3(-0.144019991f,0.443248034f,0.884754002f),
            new Vector3(-0.0621601960f,0.684483945f,0.726373017f),
            new Vector3(-0.352041006f,0.590295970f,0.726373017f),
            new Vector3(-0.466058016f,0,0.884754002f),
            new Vector3(-0.670191050f,0.152399003f,0.726373017f),
            new Vector3(-0.670191050f,-0.152399003f,0.726373017f),
            new Vector3(-0.144019991f,-0.443248034f,0.884754002f),
            new Vector3(-0.352041006f,-0.590295970f,0.726373017f),
            new Vector3(-0.0621600971f,-0.684483945f,0.726373017f),
            new Vector3(0.377049029f,-0.273942024f,0.884754002f),
            new Vector3(0.452617943f,-0.517222047f,0.726373017f),
            new Vector3(0.631774008f,-0.270635009f,0.726373017f),
            new Vector3(0.999026978f,0,0.0441131964f),
            new Vector3(0.308715999f,0.950131059f,0.0441131964f),
            new Vector3(-0.808229983f,0.587212980f,0.0441131964f),
            new Vector3(-0.808229029f,-0.587212980f,0.0441131964f),
            new Vector3(0.308715999f,-0.950131059f,0.0441131964f),
            new Vector3(0.808229005f,0.587212980f,0.0441131964f),
            new Vector3(0.681945026f,0.678791046f,0.272385031f),
            new Vector3(0.856301010f,0.438810021f,0.272385031f),
            new Vector3(-0.308715999f,0.950131059f,0.0441131964f),
            new Vector3(-0.434836030f,0.858326018f,0.272385031f),
            new Vector3(-0.152721998f,0.949990988f,0.272385031f),
            new Vector3(-0.999026978f,0,0.0441131964f),
            new Vector3(-0.950687945f,-0.148317009f,0.272385031f),
            new Vector3(-0.950687945f,0.148316011f,0.272385031f),
            new Vector3(-0.308715999f,-0.950131059f,0.0441131964f),
            new Vector3(-0.152721998f,-0.949990988f,0.272385031f),
            new Vector3(-0.434836030f,-0.858326018f,0.272385031f),
            new Vector3(0.80823f,-0.587212980f,0.0441131964f),
            new Vector3(0.856301010f,-0.438810021f,0.272385031f),
            new Vector3(0.681945026f,-0.678791046f,0.272385031f),
       };

        /// <summary>
        /// Used when AOQuality is Medium.
        /// </summary>
        public static readonly Vector3[] aoDirs_46 = new Vector3[] {
            new Vector3(0f,0f,1f),
            new Vector3(0.9271824956f,0f,0.3746112883f),
            new Vector3(0.2865145504f,0.881803f,0.3746112883f),
            new Vector3(-0.7501059771f,0.54498446f,0.3746112883f),
            new Vector3(-0.7501059771f,-0.54498446f,0.3746112883f),
            new Vector3(0.2865145504f,-0.881803f,0.3746112883f),
            new Vector3(0.3794986904f,0f,0.925191879f),
            new Vector3(0.7067537308f,0f,0.7074599862f),
            new Vector3(0.1172720119f,0.360925138f,0.925191879f),
            new Vector3(0.2183993012f,0.6721631289f,0.7074599862f),
            new Vector3(-0.3070211112f,0.2230635434f,0.925191879f),
            new Vector3(-0.571776f,0.415419310f,0.7074599862f),
            new Vector3(-0.3070211112f,-0.2230635434f,0.925191879f),
            new Vector3(-0.571776f,-0.415419310f,0.7074599862f),
            new Vector3(0.117272009f,-0.360925138f,0.925191879f),
            new Vector3(0.218399301f,-0.6721631289f,0.7074599862f),
            new Vector3(0.816550910f,0.357155889f,0.4535241425f),
            new Vector3(0.592004001f,0.666217745f,0.4535241425f),
            new Vector3(-0.0873479f,0.886953f,0.453524f),
            new Vector3(-0.4506721795f,0.768902242f,0.4535241425f),
            new Vector3(-0.8705350161f,0.191011113f,0.4535241425f),
            new Vector3(-0.8705350161f,-0.191011113f,0.4535241425f),
            new Vector3(-0.4506721795f,-0.768902242f,0.4535241425f),
            new Vector3(-0.0873477012f,-0.886953354f,0.4535241425f),
            new Vector3(0.592004001f,-0.666217745f,0.4535241425f),
            new Vector3(0.816550910f,-0.357155889f,0.4535241425f),
            new Vector3(0.9754052162f,0.214379877f,0.05125212297f),
            new Vector3(0.09752933681f,0.9939116836f,0.05125212297f),
            new Vector3(-0.9151279926f,0.3998915851f,0.05125212297f),
            new Vector3(-0.6631096005f,-0.7467647791f,0.05125212297f),
            new Vector3(0.5053043365f,-0.8614179492f,0.05125212297f),
            new Vector3(0.9754052162f,-0.214379877f,0.05125212297f),
            new Vector3(0.5053043365f,0.8614179492f,0.05125212297f),
            new Vector3(-0.6631096005f,0.7467647791f,0.05125212297f),
            new Vector3(-0.9151279926f,-0.3998915851f,0.05125212297f),
            new Vector3(0.09752938896f,-0.9939116836f,0.05125212297f),
            new Vector3(0.5042420626f,0.3663540483f,0.782000422f),
            new Vector3(-0.1926029176f,0.5927721858f,0.7820007205f),
            new Vector3(-0.6232781410f,0,0.782f),
            new Vector3(-0.1926029176f,-0.5927721858f,0.7820007205f),
            new Vector3(0.5042420626f,-0.366353f,0.782000422f),
            new Vector3(0.8072370291f,0.5864915252f,0.06629728526f),
            new Vector3(-0.3083366752f,0.9489635825f,0.06629734486f),
            new Vector3(-0.9977999926f,0,0.06629729271f),
            new Vector3(-0.3083366752f,-0.9489635825f,0.06629734486f),
            new Vector3(0.8072370291f,-0.5864915252f,0.06629728526f)
        };
        /// <summary>
        /// Used when AOQuality is Low.
        /// </summary>
        public static readonly Vector3[] aoDirs_26 = new Vector3[] {
            new Vector3(0,0,1),
            new Vector3(0.887643039f,0,0.460532010f),
            new Vector3(0.274296999f,0.844198942f,0.460532010f),
            new Vector3(-0.718117952f,0.521743000f,0.460532010f),
            new Vector3(-0.718117952f,-0.521743953f,0.460532010f),
            new Vector3(0.274296999f,-0.844198942f,0.460532010f),
            new Vector3(0.546000004f,0,0.837784946f),
            new Vector3(0.168722996f,0.519277036f,0.837784946f),
            new Vector3(-0.441723943f,0.320930988f,0.837784946f),
            new Vector3(-0.441723018f,-0.320931017f,0.837784946f),
            new Vector3(0.168722996f,-0.519277036f,0.837784946f),
            new Vector3(0.686379f,0.498683f,0.529338f),
            new Vector3(-0.262172997f,0.806886971f,0.529338002f),
            new Vector3(-0.848411024f,0,0.529338002f),
            new Vector3(-0.262172997f,-0.806886971f,0.529338002f),
            new Vector3(0.686379f,-0.498683f,0.529338f),
            new Vector3(0.947699964f,0.307926029f,0.0839443877f),
            new Vector3(0,0.996469975f,0.0839443877f),
            new Vector3(-0.947699964f,0.307926029f,0.0839443877f),
            new Vector3(-0.585710943f,-0.806161046f,0.0839443877f),
            new Vector3(0.585710943f,-0.806161046f,0.0839443877f),
            new Vector3(0.947699964f,-0.307926029f,0.0839443877f),
            new Vector3(0.585711002f,0.806161940f,0.0839443877f),
            new Vector3(-0.585710943f,0.806161046f,0.0839443877f),
            new Vector3(-0.947699964f,-0.307926029f,0.0839443877f),
            new Vector3(0,-0.996469975f,0.0839443877f)
       };
        /// <summary>
        /// Fallback set, used whenever AOQuality is none of Low, Medium, Hight or Ultra.
        /// </summary>
        public static readonly Vector3[] aoDirs_7 = new Vector3[] {
            new Vector3(0f,0f,1f),
            new Vector3(0.806959689f,-0.489650995f,0.330236942f),
            new Vector3(0.830284059f,0.445317001f,0.335142034f),
            new Vector3(-0.823840976f,0.453385025f,0.340187996f),
            new Vector3(-0.806455016f,-0.490844011f,0.3297f),
            new Vector3(-0.00196244311f,-0.935203969f,0.354103988f),
            new Vector3(0.00309103052f,0.932335973f,0.361580014f)
        };

        #endregion

        public ObjData currentObjData;

        #region Methods
        /// <summary>
        /// Computes one occlusion value per polygon by casting rays from its centre against this
        /// object's MeshCollider, averages those onto the normals, smooths them, and writes the
        /// result into m.colors as alpha. It reads and writes AO fields on obj's Polygon and
        /// NormalVertex objects, so obj must be the ObjData that produced m, with UnityVertices in
        /// m's vertex order. Rays use the current transform, so the object's placement when this
        /// runs affects the result.
        /// </summary>
        public void ApplyAO(Mesh m, ObjData obj)
        {
            // Adds a MeshCollider when none exists and leaves it on the object afterwards; the
            // local mc is used here rather than the MC cache.
            bool hasMeshCollider = GetComponent<MeshCollider>();
            MeshCollider mc = null;
            if (!hasMeshCollider)
            {
                mc = gameObject.AddComponent<MeshCollider>() as MeshCollider;
            }
            else
            {
                mc = GetComponent<MeshCollider>();
            }
            

            RaycastHit rch;

            Matrix4x4 worldMatrix = transform.localToWorldMatrix;
            Vector3[] aoDirs = aoDirs_7;

            if (AOQuality == AOQualityEnum.Low) aoDirs = aoDirs_26;
            else if (AOQuality == AOQualityEnum.Medium) aoDirs = aoDirs_46;
            else if (AOQuality == AOQualityEnum.Hight) aoDirs = aoDirs_91;
            else if (AOQuality == AOQualityEnum.Ultra) aoDirs = aoDirs_126;



            // Rays go through Collider.Raycast on this collider only, so other scene objects never
            // occlude; the collider has to hold m before the first pass starts.
            mc.sharedMesh = m;

            for (int p = 0; p < obj.AllPolygons.Count; p++)
            {
                Polygon poly = obj.AllPolygons[p];
                // Reset first because ImportRuntime passes the same obj for every frame, and
                // values left from the previous frame would otherwise add up.
                poly.AO = 0f;

                // The centre is the plain mean of the corner positions; a quad whose corners have
                // x = 0, 0, 2, 2 gets a centre with x = 1.
                Vector3 vertsAvg = Vector3.zero;
                float mul = 1f / poly.corners.Count;
                for (int c = 0; c < poly.corners.Count; c++)
                {
                    vertsAvg += poly.corners[c].Position.Value * mul;
                }

                // MultiplyVector applies rotation and scale but not translation; the result is not
                // normalised, so a scaled object also scales the AOOffset push below.
                Vector3 dir = worldMatrix.MultiplyVector(poly.Normal);
                Vector3 rayOrig = worldMatrix.MultiplyPoint3x4(vertsAvg) + dir * AOOffset;
                // LookRotation turns local +Z onto dir, so every direction in aoDirs is laid out
                // around the polygon normal, and the first entry (0,0,1) shoots straight along it.
                Matrix4x4 tbn = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(dir, Vector3.up), Vector3.one);

                for (int i = 0; i < aoDirs.Length; i++)
                {
                    Vector3 worldDir = tbn.MultiplyVector(aoDirs[i]);
                    Ray r = new Ray(rayOrig, worldDir);

                    if (mc.Raycast(r, out rch, AORadius))
                    {
                        // Each hit contributes at most 1/N of the total, so a pass sums to at most
                        // 1. With 26 directions, AORadius 10 and a hit at 2.5, this adds 0.75/26,
                        // about 0.029; misses add nothing.
                        poly.AO += (1f - (rch.distance / AORadius)) / aoDirs.Length;
                    }
                }
            }

            // The copy swaps the first and third index of every triangle, which reverses winding
            // so each triangle faces the other way; m itself keeps its original order.
            Mesh m2 = Instantiate(m);
            int[] tris = m2.triangles;

            for (int t = 0; t < tris.Length; t += 3)
            {
                int a = tris[t + 2];
                int b = tris[t + 1];
                int c = tris[t + 0];

                tris[t + 0] = a;
                tris[t + 1] = b;
                tris[t + 2] = c;
            }

            m2.triangles = tris;
            // The collider holds this reversed copy for the second pass and still holds it when
            // ApplyAO returns, unless LateUpdate later replaces it.
            mc.sharedMesh = m2;
            //reversed raycast
            for (int p = 0; p < obj.AllPolygons.Count; p++)
            {
                Polygon poly = obj.AllPolygons[p];
                float polyAO = 0f;

                Vector3 vertsAvg = Vector3.zero;
                float mul = 1f / poly.corners.Count;
                for (int c = 0; c < poly.corners.Count; c++)
                {
                    vertsAvg += poly.corners[c].Position.Value * mul;
                }

                Vector3 dir = worldMatrix.MultiplyVector(poly.Normal);
                Vector3 rayOrig = worldMatrix.MultiplyPoint3x4(vertsAvg) + dir * AOOffset;
                Matrix4x4 tbn = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(dir, Vector3.up), Vector3.one);

                for (int i = 0; i < aoDirs.Length; i++)
                {
                    Vector3 worldDir = tbn.MultiplyVector(aoDirs[i]);
                    Ray r = new Ray(rayOrig, worldDir);

                    if (mc.Raycast(r, out rch, AORadius))
                    {
                        polyAO += (1f - (rch.distance / AORadius)) / aoDirs.Length;
                    }
                }
                // Each polygon keeps the stronger of the two passes, so occlusion that only the
                // flipped collider registers still counts.
                poly.AO = Mathf.Max(poly.AO, polyAO);
            }

            //Обновим AO нормалей исходя из AO полигонов
            for (int n = 0; n < obj.Normals.Count; n++)
            {
                NormalVertex normal = obj.Normals[n];

                normal.AO = 0;
                // Plain mean of the adjacent polygons' AO; a normal shared by polygons at 0.2 and
                // 0.6 gets 0.4.
                float mul = 1f / normal.AdjacentPolygons.Count;
                for (int p = 0; p < normal.AdjacentPolygons.Count; p++)
                {
                    Polygon poly = normal.AdjacentPolygons[p];
                    normal.AO += poly.AO * mul;
                }

            }


            //Smooth AO

            for (int i = 0; i < SmoothAOIterations; i++)
            {
                // Each round first sets every polygon to the mean of its corners' normal AO, then
                // the loop below recomputes every normal from its polygons; with
                // SmoothAOIterations at 0 this block does nothing.
                for (int p = 0; p < obj.AllPolygons.Count; p++)
                {
                    float polyAO = 0f;
                    Polygon poly = obj.AllPolygons[p];
                    float mul = 1f / poly.corners.Count;
                    for (int c = 0; c < poly.corners.Count; c++)
                    {
                        UMeshVertex uVert = poly.corners[c];
                        polyAO += uVert.Normal.AO * mul;
                    }

                    poly.AO = polyAO;
                }

                //Обновим AO нормалей исходя из AO полигонов
                for (int n = 0; n < obj.Normals.Count; n++)
                {
                    NormalVertex normal = obj.Normals[n];
                    normal.AO = 0;
                    float mul = 1f / normal.AdjacentPolygons.Count;
                    for (int p = 0; p < normal.AdjacentPolygons.Count; p++)
                    {
                        Polygon poly = normal.AdjacentPolygons[p];
                        normal.AO += poly.AO * mul;
                    }
                }


            }


            // Sized by the mesh vertex count and filled by position in UnityVertices; RGB stays 0
            // and only alpha carries occlusion, so a normal AO of 0.4 with AOIntensity 2 gives
            // alpha 0.8.
            Color[] colors = new Color[m.vertexCount];
            for (int p = 0; p < obj.UnityVertices.Count; p++)
            {
                colors[p] = new Color(0f, 0f, 0f, obj.UnityVertices[p].Normal.AO*AOIntensity);
            }

            // The colours go onto m, not onto the reversed copy that was used for raycasting.
            m.colors = colors;
        }
        #endregion

        /// <summary>
        /// Cached lookup; RequireComponent guarantees a MeshFilter, so after the first call this
        /// returns the cached one.
        /// </summary>
        public MeshFilter MF
            {
            get
                {
                if (_mf == null) _mf = GetComponent<MeshFilter>();

                return _mf;
            }
        }
        /// <summary>
        /// Stays null when there is no MeshCollider and looks again on every access until one
        /// appears, so a collider added later, for example by ApplyAO, is picked up.
        /// </summary>
        public MeshCollider MC
            {
            get
                {
                if (_mc == null) _mc = GetComponent<MeshCollider>();

                return _mc;
            }
        }
        /// <summary>
        /// Cached lookup of the renderer guaranteed by RequireComponent, used for material
        /// assignment.
        /// </summary>
        public MeshRenderer MR
            {
            get
                {
                if (_mr == null) _mr = GetComponent<MeshRenderer>();

                return _mr;
            }
        }


        /// <summary>
        /// Restarts playback only in play mode, so enabling the component in the editor keeps the
        /// previewed frame; LateUpdate then clamps Frame 0 up to MinFrame if needed.
        /// </summary>
        private void OnEnable ()
            {
            if(Application.isPlaying)
                {
             Frame = 0;
             timer = 0;
            }

            }

        /// <summary>
        /// Advances and wraps Frame only while playing, but the clamping and mesh assignment below
        /// also run in edit mode, so the shown mesh always matches Frame.
        /// </summary>
        void LateUpdate ()
        {
            if (Application.isPlaying)
            {
                // Recomputed on every update so FramesPerSecond can be changed during play.
                frameDuration = 1f / FramesPerSecond;
                if (PlaybackMode != PlaybackTypeEnum.Manually)
                {
                    timer += Time.deltaTime;
                }

                if (PlaybackMode == PlaybackTypeEnum.Loop)
                {
                    playbackDirection = 1;
                }

                // Steps by whole frames: with frameDuration 1/30 and timer 0.05, 0.05/0.0333 = 1.5
                // gives one frame, and the remaining 0.0167 s is thrown away by the reset.
                if (timer > frameDuration)
                {
                    Frame += (int)(timer / frameDuration) * playbackDirection;
                    timer = 0;
                }

                // Loop jumps straight to MinFrame however far past MaxFrame Frame went; in Loop a
                // Frame below MinFrame is left to the clamp below.
                if (Frame > MaxFrame)
                {
                    if (PlaybackMode == PlaybackTypeEnum.Loop)
                    {
                        Frame = MinFrame;
                    }
                    else if (PlaybackMode == PlaybackTypeEnum.PingPong)
                    {
                        // Past the upper end, PingPong steps back two frames and reverses: the
                        // end frame was shown once, and the one before it comes next.
                        Frame -= 2f;
                        playbackDirection = -1;
                    }
                }
                else if (Frame < MinFrame && PlaybackMode == PlaybackTypeEnum.PingPong)
                {
                    // This mirrors the upper end: step back inside MinFrame by two and play
                    // forwards again.
                    Frame += 2;
                    playbackDirection = 1;
                }
            }

            // These clamps also pull MinFrame and MaxFrame back inside the frame range. A
            // ping-pong step that overshoots by more than two is caught too: with MaxFrame 10,
            // Frame 14 becomes 12 and is then clamped to 10.
            MinFrame = Mathf.FloorToInt(Mathf.Clamp(MinFrame, 0, Frames.Length - 1));
            MaxFrame = Mathf.FloorToInt(Mathf.Clamp(MaxFrame, 0, Frames.Length - 1));
            Frame = Mathf.FloorToInt(Mathf.Clamp(Frame, MinFrame, MaxFrame));

            // Guards the index, because with an empty array the clamps above cannot yield a usable
            // frame.
            if (Frames.Length > 0)
            {
                MF.mesh = Frames[(int)Frame];

                if (UpdateMeshColliderIfExist && MC!=null)
                {
                    // MF.sharedMesh is the mesh just assigned, so the collider follows the visible
                    // frame.
                    MC.sharedMesh = MF.sharedMesh;
                }
            }


        }

        #region PublicFunctions

        public int FramesCount
            {
            get
                {
                return Frames.Length;
                }
            }

        /// <summary>
        /// Builds one material per submesh of the first frame: existing non-null materials keep
        /// their slot, and empty or missing slots take the matching entry of DefaultMaterialsArr.
        /// Materials past the submesh count are dropped.
        /// </summary>
        public void AssignDefaultMaterialsToMeshRender ()
            {
            if (!FramesIsEmpty)
                {
                Material[] shMats = MR.sharedMaterials;
                List<Material> materialsToAssign = new List<Material>();
                int subMeshCount = FirstFrame.subMeshCount;
                DefaultMaterialsArr defMats = new DefaultMaterialsArr();
                for (int i = 0; i < subMeshCount; i++)
                    {
                    // With 3 submeshes and one assigned material, the result is that material
                    // followed by default entries 1 and 2.
                    if (i >= shMats.Length || shMats[i] == null)
                        {
                        materialsToAssign.Add(defMats[i]);
                        }
                    else
                        {
                        materialsToAssign.Add(shMats[i]);
                        }
                    }

                MR.sharedMaterials = materialsToAssign.ToArray();
                }
            else
                {
                Debug.Log("MF shared mesh == null");
                }
            }

        /// <summary>
        /// The checks run in this order so FirstFrame is read only when Frames is non-null and
        /// non-empty; it is also true when the first slot holds null.
        /// </summary>
        public bool FramesIsEmpty
            {
            get
                {
                return (Frames == null || Frames.Length == 0 || FirstFrame == null);
                }
            }

        /// <summary>
        /// Reads Frames[0] with no guard, so the members here check FramesIsEmpty before using it.
        /// </summary>
        public Mesh FirstFrame
            {
            get
                {
                return Frames[0];
                }
            }

        /// <summary>
        /// All numbers come from the first frame. With 120 frames, 500 vertices, UVs and two
        /// submeshes of 30 and 20 triangles, the text reads "120 frames, 500 verts, UV,  50 tris
        /// (30+20)".
        /// </summary>
        public void UpdateStatistic ()
            {
            if (!FramesIsEmpty)
                {
                Statistic = string.Format("{0} frames, ", Frames.Length);
                Statistic += string.Format("{0} verts, ", FirstFrame.vertexCount);
                Statistic += (FirstFrame.uv != null && FirstFrame.uv.Length > 0) ? "UV, " : string.Empty;
                string triangles = string.Empty;
                // The per-submesh breakdown is added only for more than one submesh; otherwise
                // triangles stays empty and the text ends after the total.
                if (FirstFrame.subMeshCount > 1)
                    {
                    triangles = "(";
                    for (int i = 0; i < FirstFrame.subMeshCount; i++)
                        {
                        triangles += (FirstFrame.GetTriangles(i).Length / 3).ToString();
                        if (i < FirstFrame.subMeshCount - 1)
                            {
                            triangles += "+";
                            }
                        else
                            {
                            triangles += ")";
                            }
                        }
                    }
                Statistic += string.Format(" {0} tris {1}", (FirstFrame.triangles.Length / 3), triangles);
                }
            else
                {
                Statistic = "no frames";
                }
            }

        /// <summary>
        /// Returns false, logging the reason, when either file is missing or the vertex counts
        /// differ; in those cases Frames keeps its previous contents. On success Frames holds one
        /// mesh per point-cache frame, with AO baked in when EnableAO is set.
        /// </summary>
        public bool ImportRuntime (string objPath, string pcPath)
        {
            bool objExist = System.IO.File.Exists(objPath);
            bool PCexist = System.IO.File.Exists(pcPath);
            if (!objExist)
            {
                Debug.LogFormat("{0} not found", objPath);
                return false;
            }

            if (!PCexist)
            {
                Debug.LogFormat("{0} not found", pcPath);
                return false;
            }

            // The import settings from this component go into the ObjData constructor, and
            // BuildReferenceMesh is called before any GetFrame call on it.
            ObjData obj = new ObjData(objPath, PivotOffset, SmoothingGroupImportMode, ScaleFactor, FlipNormals, SwapYZAxis);

            obj.BuildReferenceMesh();

            PointCacheData pc = new PointCacheData(pcPath);
            // The point cache has to supply one position per OBJ vertex; compared against
            // obj.Vertices, not the Unity vertex list.
            if (pc.VerticesCount != obj.Vertices.Count)
            {
                Debug.Log("Vertex count mismatch");
                return false;
            }

            // AO is computed per frame because each frame's geometry differs, so both raycast
            // passes repeat for every frame.
            Frames = new Mesh[pc.FramesCount];
            for (int f = 0; f < Frames.Length; f++)
            {
                Frames[f] = obj.GetFrame(pc.GetFrame(f));

                if (EnableAO)
                {
                    ApplyAO(Frames[f], obj);
                }
            }

            return true;
        }
        #endregion


        /// <summary>
        /// Draws one half-transparent red line per vertex of the current frame, only while the
        /// object is selected and ShowAOGizmos is on.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            if(ShowAOGizmos && !FramesIsEmpty)
            {
                var c = Color.red;
                c.a = 0.5f;

                Gizmos.color = c;
                // Frame has already been clamped and floored by LateUpdate, which runs in edit
                // mode too.
                var verts = Frames[(int)Frame].vertices;
                var normals = Frames[(int)Frame].normals;
                var mx = transform.localToWorldMatrix;

                for (int i = 0; i < verts.Length; i++)
                {
                    // The offsets are applied along each vertex normal in mesh space before
                    // transforming, drawing a segment from AOOffset to AORadius as a rough view of
                    // where the AO rays travel.
                    var startPos = mx.MultiplyPoint3x4(verts[i] + normals[i] * AOOffset);
                    var endPos = mx.MultiplyPoint3x4(verts[i] + normals[i] * AORadius);
                    Gizmos.DrawLine(startPos, endPos);
                }
            }
        }

        /// <summary>
        /// Starts from a zero-size box at the local origin and grows it by every frame's bounds, so
        /// the result always contains the origin. One frame spanning (1,1,1) to (2,2,2) gives
        /// (0,0,0) to (2,2,2); with no frames it stays a point at the origin.
        /// </summary>
        public Bounds AnimationBounds
        {
            get
            {
                Bounds b = new Bounds(Vector3.zero, Vector3.zero);
                
                if (!FramesIsEmpty)
                {
                    for (int f = 0; f < Frames.Length; f++)
                    {
                        Bounds mB = Frames[f].bounds;
                        b.Encapsulate(mB.min);
                        b.Encapsulate(Frames[f].bounds.max);
                    }
                }

                return b;
            }
        }
    }
}
