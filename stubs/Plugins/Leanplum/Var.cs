// Stand-in for the Leanplum SDK's variables: the service gives no values, so a variable holds its default.
namespace LeanplumSDK
{
    public static class Var
    {
        public static Var<T> Define<T>(string name, T default_value)
        {
            return new Var<T>(default_value);
        }
    }
}
