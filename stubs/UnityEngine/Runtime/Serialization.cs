// Engine stand-in: Unity's serialization rules as the stand-in needs them: which fields a saved
// scene or prefab holds, the blank objects that stand for what those files would reference, and
// the copy that Instantiate makes of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out result))
                    return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        continue;
                    // Backing fields of auto-properties declared in this stub's own engine
                    // assembly count as serialized even without [field: SerializeField]. Unity
                    // serializes a backing field only when it carries that attribute.
                    bool engineProperty = t.Assembly == typeof(Object).Assembly && f.Name.EndsWith("k__BackingField");
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !engineProperty)
                        continue;
                    if (!IsSerializable(f.FieldType))
                        continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            lock (s_Fields)
                s_Fields[type] = result;
            return result;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        private static bool IsSerializableElement(Type t)
        {
            // decimal counts as serializable in this stub, but Unity's serializer does not store
            // decimal fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition)
                return false;
            if (t.IsGenericType && !typeof(UnityEventBase).IsAssignableFrom(t))
                return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType)
                return true;
            return t.IsSerializable && !t.IsAbstract;
        }

        internal static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            Object o = value as Object;
            if (o is StateMachineBehaviour)
                return ScriptableObject.CreateInstance(o.GetType());
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType)
                return value;
            // Past depth 8 this stub hands back the original object uncopied, so the clone and the
            // original share it. Unity copies nested serializable classes by value down to its own
            // depth limit of 10.
            if (depth > 8)
                return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), vt.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, vt.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            UnityEventBase evt = value as UnityEventBase;
            if (evt != null)
                return evt.CopyPersistent(map);
            if (vt.IsSerializable && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
        }
    }

    /// <summary>What a saved scene or prefab gives a component: for each serialized reference
    /// that is null, a blank object of the field's type on a child object; arrays and lists
    /// empty; strings empty. A reference that could hold the component itself, a singleton or a
    /// scene class is left null: those are set at run time, never saved as objects of their own.</summary>
    internal static class Saved
    {
        /// <summary>Fields a view sets to null: the saved object holds no reference there.</summary>
        internal static readonly HashSet<KeyValuePair<object, FieldInfo>> Nulls = new HashSet<KeyValuePair<object, FieldInfo>>();

        internal static void Fill(Component c)
        {
            if (c is Transform)
                return;
            Fill(c, c.m_GameObject, new List<Type> { c.GetType() });
        }

        private static void Fill(object target, GameObject owner, List<Type> path)
        {
            foreach (FieldInfo f in SerializedFields.Fields(target.GetType()))
            {
                if (f.Name.EndsWith("k__BackingField") || IsUnique(f.FieldType) || Nulls.Contains(new KeyValuePair<object, FieldInfo>(target, f)))
                    continue;
                if (target is Component && f.FieldType != typeof(Object) && f.FieldType.IsAssignableFrom(target.GetType()))
                    continue;
                object value = f.GetValue(target);
                if (value != null && !(value is Object && !(Object)value))
                    continue;
                object blank = Blank(f.FieldType, f.Name, owner, path);
                if (blank != null)
                    f.SetValue(target, blank);
            }
        }

        /// <summary>A singleton (a class with a static Instance of its own type) or a scene class:
        /// a scene holds one of each, so a reference to it is never a blank of its own.</summary>
        private static bool IsUnique(Type type)
        {
            if (type.Namespace == "Scene" && typeof(MonoBehaviour).IsAssignableFrom(type))
                return true;
            FieldInfo instance = type.GetField("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            if (instance != null && instance.FieldType.IsAssignableFrom(type))
                return true;
            PropertyInfo property = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            return property != null && property.PropertyType.IsAssignableFrom(type);
        }

        private static object Blank(Type type, string name, GameObject owner, List<Type> path)
        {
            if (type == typeof(string))
                return string.Empty;
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type.IsValueType || type.IsAbstract || type.IsInterface)
                return null;
            if (type == typeof(GameObject))
                return Child(owner, name, null).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (path.Contains(type) || path.Count > 6)
                    return null;
                Transform child = Child(owner, name, type);
                if (typeof(Transform).IsAssignableFrom(type))
                    return child;
                Component component = child.gameObject.AddComponent(type);
                ViewLoader.ApplyBlankDefaults(component);
                path.Add(type);
                Fill(component, child.gameObject, path);
                path.RemoveAt(path.Count - 1);
                return component;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    return null;
                return Assets.Blank(type, name);
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type) || (type.IsSerializable && !path.Contains(type) && path.Count <= 6 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
            {
                object instance = Activator.CreateInstance(type, true);
                path.Add(type);
                Fill(instance, owner, path);
                path.RemoveAt(path.Count - 1);
                return instance;
            }
            return null;
        }

        private static Transform Child(GameObject owner, string name, Type type)
        {
            GameObject child = new GameObject(name, owner.m_IsAsset, Player.Building);
            if (owner.m_Transform is RectTransform || type == typeof(RectTransform))
                child.AddComponent<RectTransform>();
            child.m_Transform.SetParent(owner.m_Transform, false);
            return child.m_Transform;
        }
    }

    /// <summary>Instantiate: a copy of the object tree and its components' serialized fields, with
    /// references inside the copied tree pointing at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
                sourceObject = sourceComponent.m_GameObject;
            if (sourceObject == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedFields.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(sourceObject, null, map, pairs);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                SerializedFields.CopyFields(pair.Key, pair.Value, map, 0);
            if (position != null)
            {
                clone.m_Transform.position = position.Value;
                clone.m_Transform.rotation = rotation.Value;
            }
            foreach (GameObject go in Player.Walk(clone))
                go.m_Building = false;
            Player.Propagate(clone);
            if (sourceComponent != null)
                return map[sourceComponent];
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, false, true);
            copy.m_Building = true;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (source.m_Transform is RectTransform)
                copy.AddComponent<RectTransform>();
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.m_Transform, copy.m_Transform));
            if (parent != null)
                copy.m_Transform.SetParent(parent, false);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.m_GameObject = copy;
                copy.m_Components.Add(d);
                Behaviour b = d as Behaviour;
                if (b != null)
                    Player.s_Behaviours.Add(b);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CloneTree(child.m_GameObject, copy.m_Transform, map, pairs);
            return copy;
        }
    }
}
