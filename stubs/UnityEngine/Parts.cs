// Stand-in for Unity's built-in parts that the game touches: Camera, SpriteRenderer, Sprite,
// BoxCollider (plain data), and WWW (a real HTTP GET in the background).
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

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / screenWidth, position.y / screenHeight, position.z);
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => client.GetStringAsync(url));
        }

        // Waits for the answer (or the failure); the frame loop uses it so that runs do not hang on real time.
        internal bool Finish()
        {
            ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
            return true;
        }

        // The body, or "" when the request failed or has not ended.
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
    }
}
