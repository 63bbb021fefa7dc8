// Stand-in for Unity's Camera (UnityEngine): perspective projection between world, viewport and screen, Camera.main.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float TanHalfFov => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        // The camera looks along +Z of its transform; z of the result is the depth along that axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            return new Vector3(0.5f + 0.5f * p.x / (p.z * t * aspect), 0.5f + 0.5f * p.y / (p.z * t), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        // Like Unity, the ray starts on the near plane and passes through the pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float t = TanHalfFov;
            Vector3 dir = transform.rotation * new Vector3((v.x * 2 - 1) * t * aspect, (v.y * 2 - 1) * t, 1);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
