// Stand-in of UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity 4 API): there is no Java VM here, so a
// Java call does nothing; a call or field read that gives a Java object gives an inert object, anything else
// its default value.
namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        internal readonly string m_ClassName;

        internal AndroidJavaObject(string className, bool inert) { m_ClassName = className; }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Inert<ReturnType>(); }

        public FieldType GetStatic<FieldType>(string fieldName) { return Inert<FieldType>(); }

        static T Inert<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object", true);
            return default(T);
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
