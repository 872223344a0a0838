/*
 * Maps fixed layer names to Unity layer indices, looking each one up through LayerMask.NameToLayer
 * every time a property is read instead of caching it. The values are indices from 0 to 31, not
 * bit masks, so a caller building a mask shifts them, e.g. 1 << LayerDefinitions.Claw.
 */
using UnityEngine;

/// <summary>
/// Quick access to common in-game layer masks/IDs.
/// </summary>
public static class LayerDefinitions
{
    /// <summary>
    /// Returns -1 if the project's layer settings define no layer named Interface, as does every
    /// property here when its name is missing.
    /// </summary>
    public static int Interface
    {
        get
        {
            return LayerMask.NameToLayer("Interface");
        }
    }

    public static int Joystick
    {
        get
        {
            return LayerMask.NameToLayer("Joystick");
        }
    }

    public static int TouchInput
    {
        get
        {
            return LayerMask.NameToLayer("TouchInput");
        }
    }

    public static int Machine
    {
        get
        {
            return LayerMask.NameToLayer("Machine");
        }
    }

    public static int Claw
    {
        get
        {
            return LayerMask.NameToLayer("Claw");
        }
    }

    public static int MachineBoundaryWall
    {
        get
        {
            return LayerMask.NameToLayer("MachineBoundaryWall");
        }
    }

    public static int MachineBoundaryFloor
    {
        get
        {
            return LayerMask.NameToLayer("MachineBoundaryFloor");
        }
    }

    public static int ClawCollision
    {
        get
        {
            return LayerMask.NameToLayer("ClawCollision");
        }
    }

    public static int WorldObject
    {
        get
        {
            return LayerMask.NameToLayer("WorldObject");
        }
    }

    public static int HaltRope
    {
        get
        {
            return LayerMask.NameToLayer("HaltRope");
        }
    }

    public static int Targeter
    {
        get
        {
            return LayerMask.NameToLayer("Targeter");
        }
    }

    public static int GripDetector
    {
        get
        {
            return LayerMask.NameToLayer("GripDetector");
        }
    }

    public static int Tutorial
    {
        get
        {
            return LayerMask.NameToLayer("Tutorial");
        }
    }

    /// <summary>
    /// Each read repeats a string lookup, so code that runs every frame can store the result once.
    /// </summary>
    public static int PrizeWheelCollision
    {
        get
        {
            return LayerMask.NameToLayer("PrizeWheelCollision");
        }
    }
}
