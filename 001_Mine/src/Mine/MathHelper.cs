/*
 * Static Unity helpers: shared zero, unit and identity values; in-place edits of a Vector3 passed
 * by ref; per-axis approximate equality; snapping a float to an integer multiple; and half-open or
 * closed range checks.
 */
using UnityEngine;

public static class MathHelper
{
    public const float FLOAT_ZERO = 0f;
    public const float FLOAT_POSITIVE_UNIT = 1f;
    public const float FLOAT_NEGATIVE_UNIT = -1f;

    public static readonly Vector2 VECTOR2_ZERO = Vector2.zero;
    public static readonly Vector2 VECTOR2_RIGHT = Vector2.right;
    public static readonly Vector3 VECTOR3_ZERO = Vector3.zero;
    public static readonly Vector3 VECTOR3_ONE = Vector3.one;
    public static readonly Quaternion QUATERNION_IDENTITY = Quaternion.identity;

    public static void abs(ref Vector3 vector)
    {
        // Replaces the caller's vector with its per-axis absolute values, so (-2, 3, -0.5) becomes
        // (2, 3, 0.5).
        vector = new Vector3(Mathf.Abs(vector.x), Mathf.Abs(vector.y), Mathf.Abs(vector.z));
    }

    public static bool approximately(Vector3 a, Vector3 b)
    {
        // All three axes must pass Mathf.Approximately; one differing axis makes the result false.
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }

    public static int ceil_to_multiple(float value, int multiple)
    {
        // Divides, rounds up and scales back, so 7.2 with multiple 5 gives ceil(1.44) = 2, then
        // 10; -7.2 gives ceil(-1.44) = -1, then -5.
        return Mathf.CeilToInt(value / multiple) * multiple;
    }

    public static int round_to_multiple(float value, int multiple)
    {
        // Mathf.RoundToInt rounds halves to even, so 12.5 with multiple 5 gives round(2.5) = 2,
        // then 10, while 7.6 gives round(1.52) = 2, then 10.
        return Mathf.RoundToInt(value / multiple) * multiple;
    }

    // Moves the point by up to +/- range on each axis.
    public static void jitter(ref Vector3 point, Vector3 range)
    {
        point += new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
    }

    // min <= value < max
    public static bool within(float value, float min, float max)
    {
        return value >= min && value < max;
    }

    public static bool within_inclusive(float value, float min, float max)
    {
        return value >= min && value <= max;
    }
}
