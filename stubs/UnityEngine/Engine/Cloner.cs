// Stand-in for Unity's Instantiate: copies an object's whole hierarchy with its components and their
// serialized fields (public or [SerializeField]); references to objects inside the copied hierarchy
// point at the clone's own parts, so persistent event listeners are re-targeted too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            Engine.BeginLoad();
            GameObject dstRoot;
            try
            {
                var pairs = new List<(Component, Component)>();
                dstRoot = CreateTree(srcRoot, map, pairs);
                foreach (var (src, dst) in pairs) CopyFields(src, dst, src.GetType(), map);
                dstRoot.name = srcRoot.name + "(Clone)";
                Engine.MarkAsset(dstRoot, false);
                if (parent != null)
                {
                    dstRoot.transform.SetParent(parent, false);
                    if (parent.gameObject.m_IsAsset) Engine.MarkAsset(dstRoot, true);
                }
                else
                {
                    dstRoot.transform.position = srcRoot.transform.position;
                    dstRoot.transform.rotation = srcRoot.transform.rotation;
                }
            }
            finally
            {
                Engine.EndLoad();
            }
            if (!Engine.Loading && !dstRoot.m_IsAsset) Engine.WakeTree(dstRoot);
            return map[original];
        }

        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add((src.transform, dst.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                var childCopy = CreateTree(child.gameObject, map, pairs);
                childCopy.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(childCopy.transform);
            }
            return dst;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(type)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null value stays null in the clone, even for a field of a [Serializable]
                // class; Unity's serializer cannot hold null there and gives the clone a new
                // default instance of that class.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
                }
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            var fields = Fields(type);
            if (type.IsValueType && Array.TrueForAll(fields, f => f.FieldType.IsPrimitive)) return value;
            var result = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            CopyFields(value, result, type, map);
            return result;
        }
    }
}
