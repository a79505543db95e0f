// Stand-in for the game engine: perspective camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];
        /// <summary>
        /// Read-only here and always the screen's ratio; the engine's aspect can also be set.
        /// </summary>
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // The first enabled camera on an active scene object tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // The engine returns null when no enabled camera is tagged MainCamera; this stub
                // falls back to the first enabled camera.
                return first;
            }
        }

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // x, y in 0..1 from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(0.5f + p.x / (z * TanHalf * aspect) * 0.5f, 0.5f + p.y / (z * TanHalf) * 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x * 2f - 1f) * TanHalf * aspect * position.z, (position.y * 2f - 1f) * TanHalf * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
    }
}
