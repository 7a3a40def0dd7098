// Stand-in for Unity's Camera, Screen and Canvas: an orthographic camera looking down -z, with
// invertible screen/world conversions; the screen size is set by the host.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; }

        static Camera s_Main;

        /// <summary>The first enabled camera tagged MainCamera among the active objects (else the first one).</summary>
        public static Camera main
        {
            get
            {
                if (s_Main == null || !s_Main.isActiveAndEnabled)
                {
                    Camera[] all = Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
                    s_Main = all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
                }
                return s_Main;
            }
        }

        float Unit { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public sealed class Screen
    {
        /// <summary>Screen size in pixels; the host may set it (a portrait phone by default).</summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class RectTransformUtility
    {
        /// <summary>A screen point in the rectangle's local space (through cam, or the screen itself without one).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
