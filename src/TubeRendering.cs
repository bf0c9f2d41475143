// Builds PipeExtrude's round tube: a ring of vertices around each point, joined ring to ring.
using System.Collections.Generic;
using UnityEngine;

public class TubeRendering
{
	public Mesh newMesh;

	private List<Vector3> points = new List<Vector3>();
	private List<Quaternion> rotations = new List<Quaternion>();
	private List<Vector3> points2 = new List<Vector3>();
	private List<Quaternion> rotations2 = new List<Quaternion>();

	/// <summary>
	/// Must be called before a new run of points, as both halves keep growing otherwise.
	/// </summary>
	public void ResetAll()
	{
		points.Clear();
		rotations.Clear();
		points2.Clear();
		rotations2.Clear();
	}

	public void AddPoint(Vector3 point, Quaternion rotation)
	{
		points.Add(point);
		rotations.Add(rotation);
	}

	// Points of the far half arrive walking back from the end, so each goes in front of the last.
	public void AddPoint2(Vector3 point, Quaternion rotation)
	{
		points2.Insert(0, point);
		rotations2.Insert(0, rotation);
	}

	/// <summary>
	/// Joins the near points with the far ones after them; with fewer than two points the mesh is
	/// only cleared and newMesh keeps its old value.
	/// </summary>
	public void BuildTube(Mesh mesh)
	{
		mesh.Clear();
		List<Vector3> allPoints = new List<Vector3>(points);
		allPoints.AddRange(points2);
		List<Quaternion> allRotations = new List<Quaternion>(rotations);
		allRotations.AddRange(rotations2);
		int count = allPoints.Count;
		if (count < 2)
		{
			return;
		}
		const int sides = 12;
		const float radius = 0.5f;
		// Ring i owns vertices i*12 to i*12+11; the UV's v runs 0 to 1 along the tube, so the
		// middle of five rings gets 0.5.
		Vector3[] vertices = new Vector3[count * sides];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[(count - 1) * sides * 6];
		int t = 0;
		for (int i = 0; i < count; i++)
		{
			for (int k = 0; k < sides; k++)
			{
				// Twelve steps of 30° go once round a 0.5-radius circle in the point's rotated XY
				// plane.
				float angle = k * 30 * Mathf.PI / 180;
				int v = i * sides + k;
				vertices[v] = allPoints[i] + allRotations[i] * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
				uv[v] = new Vector2((float)k / sides, (float)i / (count - 1));
				if (i < count - 1)
				{
					// b wraps side 11 back to side 0 so the last quad closes the ring; each quad
					// joins ring i to ring i + 1.
					int b = i * sides + (k + 1) % sides;
					triangles[t++] = v; triangles[t++] = b; triangles[t++] = v + sides;
					triangles[t++] = b; triangles[t++] = b + sides; triangles[t++] = v + sides;
				}
			}
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.name = "extruded";
		newMesh = mesh;
	}
}
