// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Java here, a call is logged and does nothing.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string m_class_name;

        public AndroidJavaObject(string className, params object[] args) { m_class_name = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log(string.Format("AndroidJava: {0}.{1}({2}) not run, no Java here", m_class_name, methodName, string.Join(", ", args)));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
