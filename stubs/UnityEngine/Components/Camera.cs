// Stand-in for UnityEngine.Camera (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Renders nothing. Projects points as a full-screen camera of Screen's size: orthographic with
    // half-height orthographicSize, or perspective with a 60-degree vertical field of view.
    public class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        static readonly List<Camera> cameras = new List<Camera>();

        public Camera() { cameras.Add(this); }

        // The first enabled camera, on an active object tagged "MainCamera"; null when there is none.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                foreach (Camera c in cameras)
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        static float ScreenWidth => Math.Max(1, Screen.width);
        static float ScreenHeight => Math.Max(1, Screen.height);
        static float Aspect => ScreenWidth / ScreenHeight;

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z) =>
            orthographic ? orthographicSize : (float)Math.Tan(FieldOfView * Math.PI / 360.0) * z;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * Aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * ScreenWidth, v.y * ScreenHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, position.z));
    }
}
