// Stand-in for NGUI's SpringPanel: springs a panel's local position to a target, moving its clip offset
// with it, then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>
    /// Steps by scaled Time.deltaTime, unlike NGUI, whose SpringPanel uses unscaled
    /// RealTime.deltaTime and keeps springing while time is paused.
    /// </summary>
    protected virtual void Update() { AdvanceTowardsPosition(Time.deltaTime); }

    public void AdvanceTowardsPosition(float delta)
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, target, spring_lerp(delta));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;

        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        if (done && onFinished != null) onFinished();
    }

    // NGUIMath.SpringLerp: the share of the way covered in delta seconds, stepped per millisecond.
    float spring_lerp(float delta)
    {
        int ms = Mathf.RoundToInt(Mathf.Min(delta, 1f) * 1000f);
        float step = 0.001f * strength, covered = 0f;
        for (int i = 0; i < ms; ++i) covered = Mathf.Lerp(covered, 1f, step);
        return covered;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
