using System;

// The maker's unit tests: TestCase classes whose [UnitTestMethod] methods check with Assert; a failed check throws.
public static class UnitTest
{
    public abstract class TestCase
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class UnitTestMethod : Attribute
    {
    }

    public static class Assert
    {
        public static void isTrue(bool condition, string message)
        {
            if (!condition)
            {
                throw new Exception("Assert failed: " + message);
            }
        }

        public static void isNotNull(object value, string message)
        {
            isTrue(value != null, message);
        }
    }
}
