// Stand-in for Unity's serialization: Instantiate's deep copy of a GameObject tree (fields copied, references
// inside the tree remapped to the clones) and the filling of a new component's empty serialized references
// with blank objects, standing in for what a scene or prefab would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Types whose fields are being filled, outermost first (guards against endless filling).
        internal static readonly List<Type> filling = new List<Type>();

        // The fields of a component type, down to (not including) the stand-in's own base classes.
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared)) yield return f;
            }
        }

        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && f.IsPublic;

        // Serialized fields, and every field of the stand-ins (which keep their state in private fields).
        static bool IsCopied(FieldInfo f) => IsSerialized(f) || (!f.IsInitOnly && !f.IsNotSerialized && f.DeclaringType.Assembly == typeof(Object).Assembly);

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            Host.SetPrefab(root, Host.buildingPrefab > 0);
            root.transform.Attach(parent);
            if (parent == null || worldPositionStays) root.transform.position = source.transform.position;
            Host.Refresh(root);
            return original is Component ? (Object)map[original] : root;
        }

        // A detached copy of the tree with fresh components of the same types (fields not yet copied).
        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true) { activeSelfFlag = source.activeSelfFlag, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                if (child.destroyed) continue;
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            if (source is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
            foreach (var f in Fields(source.GetType()))
            {
                if (IsCopied(f) && TryCopy(f.GetValue(source), map, 0, out var value)) f.SetValue(copy, value);
            }
        }

        // A copy of a field value: references into the copied tree go to the clones, arrays and lists are new,
        // [Serializable] classes are copied; false for what Unity would not serialize (the clone keeps its own).
        static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var clone)) result = clone;
                return true;
            }
            var t = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopy(array.GetValue(i), map, depth, out var e);
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                {
                    TryCopy(item, map, depth, out var e);
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (value is Delegate || !t.IsSerializable || depth > 8 || (t.Namespace ?? "").StartsWith("System")) return false;
            var plain = memberwiseClone.Invoke(value, null);
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                foreach (var f in k.GetFields(Declared))
                {
                    if (!f.IsNotSerialized && TryCopy(f.GetValue(value), map, depth + 1, out var e)) f.SetValue(plain, e);
                }
            }
            result = plain;
            return true;
        }

        // Gives each empty serialized reference of a new component a blank object (see Host.LeaveEmpty);
        // null arrays and lists become empty ones, as a scene would have them.
        internal static void Fill(Component component)
        {
            if (filling.Count >= 6) return;
            var owner = component.GetType();
            filling.Add(owner);
            try
            {
                foreach (var f in Fields(owner).ToArray())
                {
                    if (!IsSerialized(f)) continue;
                    var type = f.FieldType;
                    var value = f.GetValue(component);
                    if (type.IsArray && type.GetArrayRank() == 1)
                    {
                        var array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                        f.SetValue(component, array);
                        if (!Fillable(type.GetElementType()) || Host.IsLeftEmpty(owner, f)) continue;
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array.GetValue(i) == null) array.SetValue(Blank(component, type.GetElementType(), f.Name + i), i);
                        }
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (value == null) f.SetValue(component, Activator.CreateInstance(type));
                    }
                    else if (value == null && Fillable(type) && !Host.IsLeftEmpty(owner, f))
                    {
                        f.SetValue(component, Blank(component, type, f.Name));
                    }
                }
            }
            finally
            {
                filling.RemoveAt(filling.Count - 1);
            }
        }

        static bool Fillable(Type t)
        {
            return (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && !t.IsAbstract && !t.IsInterface
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !filling.Contains(t);
        }

        // A blank object named after the field, inside its own blank parent under the owner.
        static object Blank(Component owner, Type type, string name)
        {
            var holder = new GameObject(name + " parent", owner.gameObject.prefab);
            holder.transform.Attach(owner.transform);
            var blank = new GameObject(name, owner.gameObject.prefab);
            blank.transform.Attach(holder.transform);
            if (type == typeof(GameObject)) return blank;
            if (type == typeof(Transform)) return blank.transform;
            return blank.AddComponent(type);
        }
    }
}
