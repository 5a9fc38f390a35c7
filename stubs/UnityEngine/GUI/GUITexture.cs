// Stand-in of Unity 4's GUIElement and GUITexture: a screen-space picture that is not drawn; it keeps its
// colour and, having no size on the screen, no point hits it.
namespace UnityEngine
{
    public partial class GUIElement : Behaviour
    {
        public bool HitTest(Vector3 screenPosition) { return false; }
    }

    public sealed partial class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
