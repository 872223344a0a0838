using UnityEngine;

/// <summary>
/// Animation clip group machine. Organize the animation clips for a <see cref="Machine"/>
///
/// This currently exposes one extra variable to the inspector that is needed for
/// Machine setup.
/// </summary>
public class AnimClipGroupMachine : AnimClipGroup
{
    [SerializeField] MachineExcitementAnimationType m_excitement_type;

    /// <summary>
    /// Gets the type of the machine animation.
    /// </summary>
    /// <value>The type of the machine animation.</value>
    public MachineExcitementAnimationType MachineAnimationType { get { return m_excitement_type; } }
}
