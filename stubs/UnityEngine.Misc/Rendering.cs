// Stand-in of the Unity engine: camera, renderers, sprites and textures (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        const float nearClipPlane = 0.3f, farClipPlane = 1000f;
        Matrix4x4? _projection;

        /// <summary>
        /// Takes the Camera of the first active object tagged MainCamera, even a disabled one,
        /// while Unity's Camera.main returns the first enabled camera with that tag.
        /// </summary>
        public static Camera main
        {
            get { GameObject go = GameObject.FindWithTag("MainCamera"); return go ? go.GetComponent<Camera>() : null; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (_projection.HasValue) return _projection.Value;
                float aspect = (float)Screen.width / Screen.height, depth = farClipPlane - nearClipPlane;
                return new Matrix4x4
                {
                    m00 = 1f / (orthographicSize * aspect), m11 = 1f / orthographicSize,
                    m22 = -2f / depth, m23 = -(farClipPlane + nearClipPlane) / depth, m33 = 1f
                };
            }
            set => _projection = value;
        }

        // The camera is orthographic and looks along its forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Matrix4x4 p = projectionMatrix;
            return new Vector3((p.m00 * v.x + p.m03 + 1f) * 0.5f * Screen.width,
                               (p.m11 * v.y + p.m13 + 1f) * 0.5f * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Matrix4x4 p = projectionMatrix;
            Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f - p.m03) / p.m00,
                                    (position.y / Screen.height * 2f - 1f - p.m13) / p.m11, nearClipPlane);
            return new Ray(transform.position + transform.rotation * v, transform.rotation * Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        // A sprite of one world unit, scaled by the object and centred on it.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0f));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Ignores every argument, while Unity builds the sprite from the texture rectangle.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored, while Unity's Texture2D keeps them as its size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }
}
