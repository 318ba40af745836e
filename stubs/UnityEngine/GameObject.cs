// Stand-in for Unity's GameObject: a named node of the scene with a Transform and components,
// active or not; AddComponent fills the new component's empty serialized references (see Host.Fill).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool prefab;   // lives outside the scene (a prefab asset): no messages, not found

        /// <summary>
        /// A plain field with no range check here; Unity's layer setter accepts only 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Host.buildingPrefab > 0)
        {
            if (!prefab) Host.roots.Add(this);
        }

        // A detached object, in no list yet.
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        internal bool inScene => !prefab && !destroyed;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => activeSelfFlag && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == null || type.IsAbstract || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var needed = require.type;
                if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Cloner.Fill(component);
            Host.RefreshComponent(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        // The active ones, this object's first, then its children's depth first.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectInChildren(this, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> found)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray())
            {
                CollectInChildren(child.gameObject, found);
            }
        }

        public static GameObject Find(string name) => Host.SceneObjects(true).FirstOrDefault(go => go.name == name);

        public void SendMessage(string methodName)
        {
            Send(methodName);
        }

        // Calls the method on every MonoBehaviour of this object that has it; false when none has it.
        internal bool Send(string methodName)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (var c in components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed && Host.Call(c, methodName))
                    {
                        received = true;
                    }
                }
            }
            // Only a plain log here; Unity reports a missing receiver as an error under its
            // default SendMessageOptions.RequireReceiver.
            if (!received) Debug.Log(string.Format("SendMessage {0} has no receiver on {1}!", methodName, name));
            return received;
        }
    }
}
