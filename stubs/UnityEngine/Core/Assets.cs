// Stand-in of UnityEngine.ScriptableObject, TextAsset, LayerMask and AssetBundle (Unity 4 API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Lifecycle.FindType(className);
            return t == null ? null : CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public partial class TextAsset : Object
    {
        internal string m_Text = "";
        internal byte[] m_Bytes = new byte[0];

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return m_Text; }
    }

    public partial struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

        /// <summary>Layers are named as they are first asked for (the project's layer list is not shipped).</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity gives -1 for a name the project does not define; this stub appends it instead,
            // so with six built-in entries the first new name gets layer 6, and only once 32 names
            // exist does it give -1.
            int i = s_Names.IndexOf(layerName);
            if (i >= 0) return i;
            if (s_Names.Count >= 32) return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Count ? s_Names[layer] : ""; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    /// <summary>Asset bundles are not shipped: a bundle holds no asset.</summary>
    public sealed partial class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }
        public Object Load(string name) { return null; }
        public Object Load(string name, Type type) { return null; }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_IsDone = true;
            return r;
        }

        public Object[] LoadAll() { return new Object[0]; }
        public bool Contains(string name) { return false; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
