/*
 * Point-in-polygon test, done by a NavMeshPolygon built from the vertices.
 */
using UnityEngine;

public class PolygonHelper
{
	public static bool PointInsidePolygon(Vector3 point, Vector3[] vertices)
	{
		return new NavMeshPolygon(vertices).PointInsidePolygon(point);
	}
}
