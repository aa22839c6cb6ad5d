// Stand-in for Unity's Camera (not its code): keeps its settings and does the screen/world math; renders nothing.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float depth;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float orthographicSize = 5f;
        public bool orthographic;

        float m_Aspect = -1f;

        /// <summary>The first enabled camera, on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                if (tagged == null) return null;
                foreach (GameObject go in tagged)
                {
                    if (go == null) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>The camera's part of the screen in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                float w = Screen.width, h = Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        /// <summary>Width over height of the camera's part of the screen, unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        // The point at screen position (x, y) and distance z along the view, in the camera's own axes.
        Vector3 LocalPoint(Vector3 screen, float z)
        {
            Rect p = pixelRect;
            float nx = p.width > 0f ? (screen.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0f ? (screen.y - p.y) / p.height * 2f - 1f : 0f;
            if (orthographic)
                return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform tr = transform;
            Vector3 near = tr.position + tr.rotation * LocalPoint(position, nearClipPlane);
            Vector3 dir = orthographic ? tr.forward : near - tr.position;
            return new Ray(near, dir);
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform tr = transform;
            return tr.position + tr.rotation * LocalPoint(position, position.z);
        }

        /// <summary>Screen pixels of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform tr = transform;
            Vector3 local = Quaternion.Inverse(tr.rotation) * (position - tr.position);
            Rect p = pixelRect;
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x / (t * aspect * z);
                ny = local.y / (t * z);
            }
            return new Vector3(p.x + (nx + 1f) / 2f * p.width, p.y + (ny + 1f) / 2f * p.height, local.z);
        }
    }
}
