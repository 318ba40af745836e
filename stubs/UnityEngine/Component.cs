// Stand-in for Unity's Component, Behaviour and MonoBehaviour: parts attached to a GameObject;
// behaviours can be enabled, and MonoBehaviours get messages and coroutines (see Host).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Host.RefreshComponent(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;    // Awake ran
        internal bool isOn;      // OnEnable ran and OnDisable has not since
        internal bool started;   // Start ran

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.inScene || !gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because {0} is inactive", name));
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            Host.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Host.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started");
                return null;
            }
            return StartCoroutine(method.Invoke(this, null) as IEnumerator);
        }
    }

    // A running coroutine: what it waits for, and whether it has ended.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitFor;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>
    /// Unlike Unity, where this and Coroutine both derive from YieldInstruction, neither has a base
    /// class here; Host.Ready tells waits apart only by their exact types.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
