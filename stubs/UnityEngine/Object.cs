// Stand-in for Unity's Object (the base of everything in a scene: a name, "destroyed equals null",
// Destroy, Instantiate, FindObjectOfType) and for the serialization attributes the game uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other == null ? destroyed : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => string.Format("{0} ({1})", name, GetType().Name);

        public static void Destroy(Object obj)
        {
            if ((object)obj != null) Host.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time));
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays);

        public static T FindObjectOfType<T>() where T : Object => Host.SceneObjects(true).SelectMany(go => go.components.OfType<T>()).FirstOrDefault();
    }

    // A component that shows text on screen (the text meshes and the input field); Host.ScreenText() collects them.
    public class ScreenTextComponent : MonoBehaviour
    {
        string content = "";

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }
    }

    // The component type named here is added first when the attributed component is added.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}

namespace UnityEngine.UI
{
    // The game imports this namespace but uses nothing from it.
    internal static class Nothing
    {
    }
}
