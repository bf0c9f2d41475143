// Finds the open outline of a mesh and sweeps it through a run of section matrices, capping both ends.
using System.Collections.Generic;
using UnityEngine;

public class MeshExtrusion
{
	// One outline edge: its two vertices in the winding order of the triangle that uses it.
	public class Edge
	{
		public int[] vertexIndex = new int[2];
		public int[] faceIndex = new int[2];
	}

	// The edges that exactly one triangle uses; vertices at the same position count as one.
	public static Edge[] BuildManifoldEdges(Mesh mesh)
	{
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		int[] same = new int[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			same[i] = i;
			for (int j = 0; j < i && same[i] == i; j++)
			{
				if (vertices[j] == vertices[i])
				{
					same[i] = same[j];
				}
			}
		}
		// An edge that a second triangle also uses gets that triangle as faceIndex[1] and is left out.
		List<Edge> edges = new List<Edge>();
		Dictionary<long, Edge> found = new Dictionary<long, Edge>();
		for (int t = 0; t < triangles.Length / 3; t++)
		{
			for (int k = 0; k < 3; k++)
			{
				int a = triangles[3 * t + k], b = triangles[3 * t + (k + 1) % 3];
				int lo = System.Math.Min(same[a], same[b]), hi = System.Math.Max(same[a], same[b]);
				long key = ((long)lo << 32) | (uint)hi;
				Edge edge;
				if (lo == hi)
				{
					continue;
				}
				if (found.TryGetValue(key, out edge))
				{
					edge.faceIndex[1] = t;
					continue;
				}
				edge = new Edge();
				edge.vertexIndex[0] = a;
				edge.vertexIndex[1] = b;
				edge.faceIndex[0] = edge.faceIndex[1] = t;
				found[key] = edge;
				edges.Add(edge);
			}
		}
		return edges.FindAll(e => e.faceIndex[1] == e.faceIndex[0]).ToArray();
	}

	// Sweeps the outline edges through the sections in order and puts the source mesh at both ends.
	public static void ExtrudeMesh(Mesh srcMesh, Mesh extrudedMesh, Matrix4x4[] extrusion, Edge[] edges, bool invertFaces)
	{
		extrudedMesh.Clear();
		if (extrusion.Length < 2)
		{
			return;
		}
		Vector3[] srcVertices = srcMesh.vertices;
		Vector2[] srcUV = srcMesh.uv;
		int[] srcTriangles = srcMesh.triangles;
		int sections = extrusion.Length;
		int last = sections - 1;
		int sideCount = sections * edges.Length * 2;
		Vector3[] vertices = new Vector3[sideCount + 2 * srcVertices.Length];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[last * edges.Length * 6 + 2 * srcTriangles.Length];
		int t = 0;
		for (int i = 0; i < sections; i++)
		{
			for (int e = 0; e < edges.Length; e++)
			{
				int v = (i * edges.Length + e) * 2;
				vertices[v] = extrusion[i].MultiplyPoint(srcVertices[edges[e].vertexIndex[0]]);
				vertices[v + 1] = extrusion[i].MultiplyPoint(srcVertices[edges[e].vertexIndex[1]]);
				uv[v] = new Vector2(0, (float)i / last);
				uv[v + 1] = new Vector2(1, (float)i / last);
				if (i < last)
				{
					int next = v + edges.Length * 2;
					triangles[t++] = v; triangles[t++] = v + 1; triangles[t++] = next;
					triangles[t++] = v + 1; triangles[t++] = next + 1; triangles[t++] = next;
				}
			}
		}
		for (int c = 0; c < 2; c++)
		{
			int offset = sideCount + c * srcVertices.Length;
			Matrix4x4 m = extrusion[c == 0 ? 0 : last];
			for (int v = 0; v < srcVertices.Length; v++)
			{
				vertices[offset + v] = m.MultiplyPoint(srcVertices[v]);
				uv[offset + v] = v < srcUV.Length ? srcUV[v] : new Vector2(0, 0);
			}
			for (int s = 0; s < srcTriangles.Length; s += 3)
			{
				triangles[t++] = offset + srcTriangles[s];
				triangles[t++] = offset + srcTriangles[s + (c == 0 ? 2 : 1)];
				triangles[t++] = offset + srcTriangles[s + (c == 0 ? 1 : 2)];
			}
		}
		if (invertFaces)
		{
			for (int s = 0; s < triangles.Length; s += 3)
			{
				int swap = triangles[s + 1];
				triangles[s + 1] = triangles[s + 2];
				triangles[s + 2] = swap;
			}
		}
		extrudedMesh.vertices = vertices;
		extrudedMesh.uv = uv;
		extrudedMesh.triangles = triangles;
	}
}
