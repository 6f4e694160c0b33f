using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Smooth Catmull-Rom curve through the positions of a path object's children, in order, with a
/// fixed number of curve points a span, from the first control point to the last.
/// </summary>
public class Curve
{
	protected const int PointsPerSpan = 10;

	protected Vector3[] controlPoints;
	public Vector3[] curvePoints;

	public Curve(GameObject path)
	{
		List<Vector3> points = new List<Vector3>();
		foreach(Transform child in path.transform)
		{
			points.Add(child.position);
		}
		this.controlPoints = points.ToArray();

		int last = this.controlPoints.Length - 1;
		List<Vector3> smooth = new List<Vector3>();
		for(int i = 0; i < last; i++)
		{
			// The end points are repeated as their own outer neighbours.
			Vector3 p0 = this.controlPoints[i > 0 ? i - 1 : 0];
			Vector3 p3 = this.controlPoints[i + 2 < last ? i + 2 : last];
			for(int j = 0; j < PointsPerSpan; j++)
			{
				smooth.Add(CatmullRom(p0, this.controlPoints[i], this.controlPoints[i + 1], p3, (float) j / PointsPerSpan));
			}
		}
		smooth.Add(this.controlPoints[last]);
		this.curvePoints = smooth.ToArray();
	}

	protected static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
	}

	/// <summary>
	/// Index of the curve point nearest control point i.
	/// </summary>
	public int GetNearestCurveSmoothPoint(int i)
	{
		int nearest = 0;
		for(int j = 1; j < this.curvePoints.Length; j++)
		{
			if(Vector3.Distance(this.curvePoints[j], this.controlPoints[i]) < Vector3.Distance(this.curvePoints[nearest], this.controlPoints[i]))
			{
				nearest = j;
			}
		}
		return nearest;
	}
}
