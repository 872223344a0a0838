/*
 * Chooses which path a text flyoff follows before it plays: the authored bezier points, or a copy
 * moved by start minus end. The two paths are built once, on the first play.
 */
using UnityEngine;

public class FlyoffTextUp : FlyoffBase
{
    #region OverrideMethods

    public override void play(Choreography.Options options)
    {
        if (m_path_default == null)
        {
           build_paths();
        }

        // Subclasses of FlyoffTextDown skip this choice and keep whatever points are already set.
        if (this is FlyoffTextDown)
        {
            // FlyoffTextDown has picked its own path
        }
        else if (options.bezier_options.end != null && (options.bezier_options.end as Transform).position.y <= options.choreography_origin.transform.position.y)
        {
            // An end at or below the origin's height takes the shifted path.
            m_bezier.Points = m_path_shifted;
        }
        else
        {
            m_bezier.Points = m_path_default;
        }
        
        base.play(options);
    }
    
    #endregion

    protected Vector3[] m_path_default;
    protected Vector3[] m_path_shifted;

    protected void build_paths()
    {
        // For example, a start of (0,0) and an end of (0,2) give an offset of (0,-2), so the
        // shifted path ends at (0,0).
        Vector3 offset = m_bezier.Points[0] - m_bezier.Points[m_bezier.Points.Length-1];
        
        m_path_default = new Vector3[m_bezier.Points.Length];
        m_path_shifted = new Vector3[m_bezier.Points.Length];

        for (int i = 0; i < m_bezier.Points.Length; ++i)
        {
            m_path_default[i] = m_bezier.Points[i];
            m_path_shifted[i] = m_bezier.Points[i] + offset;
        }
    }
}
