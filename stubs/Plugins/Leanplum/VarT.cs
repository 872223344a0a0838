// Stand-in for the Leanplum SDK's typed variable: the value is the default given at Define.
namespace LeanplumSDK
{
    public class Var<T>
    {
        private T m_value;

        internal Var(T default_value)
        {
            m_value = default_value;
        }

        public T Value { get { return m_value; } }
    }
}
