// Stand-in for Unity's built-in parts that the game touches: Camera, Renderer/SpriteRenderer, Sprite,
// Collider/BoxCollider (plain data), and WWW (a real HTTP GET in the background).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float screenWidth = 1920f;
        const float screenHeight = 1080f;

        public float orthographicSize = 500f;

        // The first camera in the scene.
        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / screenWidth, position.y / screenHeight, position.z);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => client.GetStringAsync(url));
        }

        public bool isDone => request.IsCompleted;

        // Waits for the answer (or the failure); the frame loop uses it so that runs do not hang on real time.
        internal bool Finish()
        {
            ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
            return true;
        }

        // The body, or "" when the request failed or has not ended.
        public string text => request.IsCompletedSuccessfully ? request.Result : "";

        public string error
        {
            get
            {
                if (!request.IsCompleted || request.IsCompletedSuccessfully) return null;
                var e = request.Exception?.GetBaseException();
                return e != null ? e.Message : "request failed";
            }
        }
    }
}
