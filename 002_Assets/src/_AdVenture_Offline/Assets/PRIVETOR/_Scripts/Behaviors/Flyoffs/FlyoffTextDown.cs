/*
 * Mirror of FlyoffTextUp: before playing, it takes the shifted path when the bezier end lies at or
 * above the choreography origin, and the default path otherwise.
 */
using UnityEngine;

public class FlyoffTextDown : FlyoffTextUp
{
    #region OverrideMethods

    public override void play(Choreography.Options options)
    {
        if (m_path_default == null)
        {
           build_paths();
        }

        if (options.bezier_options.end != null && (options.bezier_options.end as Transform).position.y >= options.choreography_origin.transform.position.y)
        {
            m_bezier.Points = m_path_shifted;
        }
        else
        {
            m_bezier.Points = m_path_default;
        }

        base.play(options);
    }
    
    #endregion
}
