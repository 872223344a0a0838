using UnityEngine;

/// <summary>
/// Applied to waypoints, ctor created by BezierPath for BezierPath::validate_transforms().
/// 
/// It is here to iideantify BezierPath control points vs. transforms that should be kept.
/// </summary>
public class BezierControlPoint : MonoBehaviour 
{
	[SerializeField][HideInInspector]
	private BezierPath m_bezier_path;

	public BezierPath BezierPath
	{
		get { return m_bezier_path; }
		set { m_bezier_path = value; }
	}
}
