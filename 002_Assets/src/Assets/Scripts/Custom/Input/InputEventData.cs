/*
 * A settable record of one touch, with no logic: its id and phase, its start, current and
 * stationary positions, their deltas and the object it touched.
 */
using UnityEngine;

public class InputEventData
{
    public int TouchID { get; set; }
    public TouchPhase Phase { get; set; }
    public Vector2 TouchStartPosition { get; set; }
    public Vector2 CurrentTouchPosition { get; set; }
    public Vector2 StationaryPosition { get; set; }
    public Vector2 TouchDelta { get; set; }
    public Vector2 TotalTouchDelta { get; set; }
    public Vector2 StationaryDelta { get; set; }
    public GameObject TouchedObject { get; set; }
}
