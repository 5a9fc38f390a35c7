// Stand-in of UnityEngine.Gizmos, GL and Graphics (Unity 4 API): immediate drawing, which draws nothing here.
namespace UnityEngine
{
    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Draws nothing in this stub, whereas Unity draws the line as a Scene view gizmo.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public sealed partial class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public sealed partial class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
    }
}
