// Part of the engine stand-in: Instantiate. The copy is made as Unity's serializer would:
// a game script's public and [SerializeField] fields of serializable types are copied (lists, arrays and
// [Serializable] classes deeply; a null string, array or list becomes an empty one), engine and plug-in components
// keep all their state, and a reference to an object inside the copied tree is re-pointed to its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if ((object)srcRoot == null) return CloneStandalone(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(srcRoot, null, map, pairs);
            clone.name = srcRoot.name + "(Clone)";
            if (hasPose)
            {
                clone.transform.localPosition = position;
                clone.transform.localRotation = rotation;
            }
            else
            {
                clone.transform.localPosition = srcRoot.transform.position;
                clone.transform.localRotation = srcRoot.transform.rotation;
            }
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

            List<GameObject> objects = new List<GameObject>();
            Lifecycle.Descend(clone, true, objects);
            foreach (GameObject go in objects) Lifecycle.Adopt(go);
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray()) Lifecycle.Awaken(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if ((object)parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Lifecycle.Attach(go, c.GetType());
                Behaviour b = c as Behaviour;
                if ((object)b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_Children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static Object CloneStandalone(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        /// <summary>The fields a copy carries over, from the type up to the engine's base classes.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (s_Fields.TryGetValue(type, out found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized && !engine) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine) { list.Add(f); continue; }
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            found = list.ToArray();
            s_Fields[type] = found;
            return found;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object value = CopyValue(f.GetValue(src), map, 0);
                // A null field of a [Serializable] class type stays null here, because Empty gives
                // null for such a type, whereas Unity's serializer fills that field with a new
                // instance.
                if (value == null && !IsEngineType(f.DeclaringType)) value = Empty(f.FieldType);
                f.SetValue(dst, value);
            }
        }

        /// <summary>What Unity's serializer makes of a null string, array or list of a script: an empty one.</summary>
        static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            return null;
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if ((object)uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (depth > 10) return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = CopyValue(e.Value, map, depth + 1);
                return dict;
            }
            if (t.IsSerializable && !(value is Delegate) && !t.IsGenericType && !(value is IDictionary))
            {
                object copy;
                // A plain serializable object reached twice maps to one shared copy here, whereas
                // Unity's serializer stores such classes inline, so each reference gets its own
                // separate copy.
                if (map.TryGetValue(value, out copy)) return copy;
                copy = RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                // Every field not marked NonSerialized is copied, private ones and dictionaries
                // too, whereas Unity's serializer carries over only the public or [SerializeField]
                // fields of serializable types in such a class.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
