// Stand-in for the Unity engine: Camera, written from the game's calls. Screen and world points map through
// a plain orthographic projection: the camera's position is the screen's centre and orthographicSize is
// half the screen's height in world units; Screen.width and Screen.height give the screen in pixels.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize = 5f;

        /// <summary>The layers the camera draws (state only).</summary>
        public int cullingMask = -1;

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * HalfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                eye.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(
                (position.x - eye.x) / (2f * HalfWidth) + 0.5f,
                (position.y - eye.y) / (2f * orthographicSize) + 0.5f,
                position.z - eye.z);
        }
    }
}
