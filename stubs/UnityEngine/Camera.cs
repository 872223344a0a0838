// Stand-in for Unity's Camera: nothing is rendered; it maps world points to the screen and back with a plain
// perspective projection (Unity's default 60 degree field of view) over the whole screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float FIELD_OF_VIEW = 60f;

        // The first enabled camera tagged MainCamera, as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Half the height and half the width of the view at the given distance, in world units.
        private Vector2 half_view(float distance)
        {
            float half_height = distance * Mathf.Tan(FIELD_OF_VIEW * 0.5f * Mathf.Deg2Rad);
            return new Vector2(half_height * Screen.width / Screen.height, half_height);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = half_view(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        // From Unity's default near plane (0.3) through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f));
            return new Ray(origin, ScreenToWorldPoint(new Vector3(position.x, position.y, 1.3f)) - origin);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = half_view(position.z);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
