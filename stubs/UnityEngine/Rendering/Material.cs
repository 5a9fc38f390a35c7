// Stand-in of UnityEngine.Material and Shader (Unity 4 API): a material keeps its shader and the properties
// set on it (colours, textures, floats); nothing is drawn. Shader.Find names a shader; none is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        internal Shader() { }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            // Any name yields a shader: it is created on the first request, reused on later ones
            // and made again once destroyed, unlike Unity, which gives null for a name that
            // matches no shader.
            if (!s_Shaders.TryGetValue(name, out shader) || (object)shader == null || shader.m_Destroyed)
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        /// <summary>The renderer this material is the own copy of (Renderer.material), if any.</summary>
        internal Renderer m_Owner;

        /// <summary>A material of the default shader, holding the two properties every shader of the game has.</summary>
        internal Material()
        {
            shader = Shader.Find("Diffuse");
            m_Colors["_Color"] = Color.white;
            m_Textures["_MainTex"] = null;
        }

        public Material(Shader shader) : this()
        {
            this.shader = shader;
            if ((object)shader != null) name = shader.name;
        }

        /// <summary>Unity 4 builds a shader from its source text; here the shader is only named.</summary>
        public Material(string contents) : this()
        {
            string shaderName = "Custom";
            int q1 = contents == null ? -1 : contents.IndexOf('"');
            int q2 = q1 < 0 ? -1 : contents.IndexOf('"', q1 + 1);
            if (q2 > q1) shaderName = contents.Substring(q1 + 1, q2 - q1 - 1);
            shader = new Shader();
            shader.name = shaderName;
        }

        public Material(Material source) : this()
        {
            if ((object)source == null) return;
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { m_Scales["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 o;
                return m_Offsets.TryGetValue("_MainTex", out o) ? o : Vector2.zero;
            }
            set { m_Offsets["_MainTex"] = value; }
        }

        public bool HasProperty(string propertyName)
        {
            // True only for a name that was set on this material, copied into it, or placed by the
            // constructor (_Color, _MainTex). Unity answers from the shader's declared properties,
            // so a declared but never-set property gives false here and true there.
            return propertyName != null && (m_Colors.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName));
        }

        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

        Vector2 GetTextureScale(string propertyName)
        {
            Vector2 s;
            return m_Scales.TryGetValue(propertyName, out s) ? s : Vector2.one;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if ((object)mat == null) return;
            foreach (KeyValuePair<string, Color> p in mat.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in mat.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in mat.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in mat.m_Scales) m_Scales[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in mat.m_Offsets) m_Offsets[p.Key] = p.Value;
        }

        /// <summary>Nothing is drawn: the pass is never set up.</summary>
        public bool SetPass(int pass) { return true; }
    }
}
