// Stand-in of UnityEngine.Random: one seeded generator, as the engine has.
namespace UnityEngine
{
    public sealed partial class Random
    {
        static System.Random generator = new System.Random();
        static int currentSeed;

        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; generator = new System.Random(value); }
        }

        public static float value { get { return (float)generator.NextDouble(); } }

        /// <summary>Float in [min, max] (both inclusive, as Unity).</summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

        /// <summary>Int in [min, max) (max exclusive, as Unity); min when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do { v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 onUnitSphere { get { return insideUnitSphere.normalized; } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
