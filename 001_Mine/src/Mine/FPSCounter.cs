/*
 * Measures frames per second over half-second windows of unscaled time. It keeps the latest value,
 * the running average and the lowest value seen.
 */
using UnityEngine;

// Frames per second, measured over half-second intervals.
public class FPSCounter : MonoBehaviour
{
    private const float INTERVAL = 0.5f;

    private int m_frames = 0;
    private float m_time = 0f;
    private int m_total_frames = 0;
    private float m_total_time = 0f;

    public float FPS { get; private set; }
    public float AverageFPS { get; private set; }
    public float LowestFPS { get; private set; }

    private void Awake()
    {
        // Starts at float.MaxValue so the first window sets it; any read before then returns
        // MaxValue.
        LowestFPS = float.MaxValue;
    }

    private void Update()
    {
        m_frames++;
        // Unscaled time keeps the measurement going while the game is paused or slowed.
        m_time += Time.unscaledDeltaTime;

        if (m_time < INTERVAL)
        {
            return;
        }

        // For example, 31 frames over 0.52 s gives 59.6. Dividing by the measured time rather than
        // INTERVAL accounts for the window running over.
        FPS = m_frames / m_time;
        LowestFPS = Mathf.Min(LowestFPS, FPS);
        m_total_frames += m_frames;
        m_total_time += m_time;
        AverageFPS = m_total_frames / m_total_time;
        m_frames = 0;
        m_time = 0f;
    }
}
