// Stand-in for the Unity engine's camera (UnityEngine.Camera): an orthographic camera; the screen, viewport and world
// points are converted for real from its size, the screen's aspect and the camera's place and turn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // the first live enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.tag != "MainCamera" || !go.IsLive || !go.activeInHierarchy) continue;
                    Camera cam = (Camera)go.Find(typeof(Camera));
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
        }
    }
}
