// Stand-in of UnityEngine.Camera (Unity 4 API): settings are kept; nothing is drawn. Camera.main is the first
// enabled camera on an active object tagged "MainCamera"; the screen/world conversions are the real projection.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera
    {
        Matrix4x4 m_ProjectionMatrix;
        bool m_CustomProjection;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>Unity 4 spelling of 'orthographic'.</summary>
        public bool isOrthoGraphic
        {
            get { return orthographic; }
            set { orthographic = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Lifecycle.SceneObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    Camera c = go.GetComponent<Camera>();
                    if ((object)c != null && c.enabled) return c;
                }
                return null;
            }
        }

        Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
            }
        }

        float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>Half the view's height at distance 1 (perspective) or the half height itself (orthographic).</summary>
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_ProjectionMatrix;
                Matrix4x4 m = Matrix4x4.zero;
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect);
                    m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
            set
            {
                // A matrix set here is returned from then on, but WorldToScreenPoint,
                // ScreenToWorldPoint and ScreenPointToRay still compute from fieldOfView or
                // orthographicSize and rect, unlike Unity, where those conversions go through the
                // camera's projection matrix, custom or not.
                m_ProjectionMatrix = value;
                m_CustomProjection = true;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Rect p = pixelRect;
            float half = HalfHeight(orthographic ? 1f : local.z);
            if (half == 0f) return new Vector3(p.x + p.width * 0.5f, p.y + p.height * 0.5f, local.z);
            float nx = local.x / (half * aspect);
            float ny = local.y / half;
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = p.width > 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            float half = HalfHeight(orthographic ? 1f : position.z);
            Vector3 local = new Vector3(nx * half * aspect, ny * half, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), t.forward);
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - t.position);
        }
    }
}
