using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The Editor scene's pipe: the hole-in element, named by its shape, at (-4, 0, 0) and "Pipe_Out" at (4, 0, 0).
public class PipeTests : GameTest
{
	const string Shape = "Pipe*0*0*0*0*0*0";

	// Loads the Editor scene with the hole-in element named as given and runs the pipe's first frames.
	static void Editor(string name = Shape)
	{
		Host.Load("Editor");
		Find(Shape).name = name;
		Host.Frames(6);
	}

	static Transform Opening(string element) { return Find(element).transform.Find("Holder").Find("Opening"); }

	// The tube shown (the end that drew it hides the other's), in world space.
	static Vector3[] Tube()
	{
		Transform ext = Host.Live().Single(o => o.name == "Ext" && o.GetComponent<Renderer>().enabled).transform;
		return ext.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => ext.localToWorldMatrix.MultiplyPoint(v)).ToArray();
	}

	static Vector3 Centre(Vector3[] points) { return points.Aggregate(Vector3.zero, (a, b) => a + b) / points.Length; }

	// The centres of the tube's sections in order (a ring of 12 vertices on mesh type 0; the ringed
	// tube's sections of 32, before its two caps), checked to start at one opening and end at the other.
	static Vector3[] Path(string from, string to, int size = 12)
	{
		Vector3[] tube = Tube();
		Vector3[] path = Enumerable.Range(0, size == 12 ? tube.Length / 12 : tube.Length / size - 1).Select(i => Centre(tube.Skip(size * i).Take(size).ToArray())).ToArray();
		Near(Opening(from).position, path[0]);
		Near(Opening(to).position, path[path.Length - 1]);
		return path;
	}

	string hole = Shape;

	// A new shape in the hole-in element's name: the pipe redraws over the next frames.
	Vector3[] Rename(string name, int size = 12)
	{
		Find(hole).name = name;
		hole = name;
		Host.Frames(6);
		return Path("Pipe_Out", name, size);
	}

	[Fact]
	public void StraightTubeJoinsTheOpeningsAndFollowsAMove()
	{
		Editor();
		Vector3[] path = Path("Pipe_Out", Shape);
		Assert.Equal(10, path.Length);
		Assert.All(path, p => Assert.Equal(0, p.z, 3));
		Find("Pipe_Out").transform.position = new Vector3(4, 0, 6);
		Host.Frame();
		path = Path(Shape, "Pipe_Out");
		Assert.Equal(12, path.Length);
		Assert.All(path, p => Assert.Equal((p.x + 4) * 0.75f, p.z, 3));
	}

	[Fact]
	public void WaveLeavesTheStraightLine()
	{
		Editor();
		Vector3[] path = Rename("Pipe*0*0*0*1*0*0");
		Assert.Equal(19, path.Length);
		Assert.True(path.Max(p => Math.Abs(p.z)) > 3);
	}

	[Fact]
	public void WayAroundCirclesTheTableCentreInOneRun()
	{
		Editor();
		Vector3[] path = Rename("Pipe*0*0*0*2*0*0");
		// Out sideways from both openings and round the far side of the centre (0, 0, 12), with no jump
		// where the half walked from the drawing end joins.
		Assert.True(path.Min(p => p.x) < -8 && path.Max(p => p.x) > 8 && path.Max(p => p.z) > 20);
		for (int i = 1; i < path.Length; i++) Assert.True((path[i] - path[i - 1]).magnitude < 2.01f);
		// The ringed tube takes the same way, its sections in the same order.
		Vector3[] ringed = Rename("Pipe*0*0*0*2*1*0", 32);
		Assert.Equal(path.Length, ringed.Length);
		for (int i = 0; i < path.Length; i++) Near(path[i], ringed[i]);
	}

	[Fact]
	public void MeshTypeOneIsExtrudedWithRings()
	{
		Editor();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Ring"));
		const string ringed = "Pipe*0*0*0*0*1*0";
		Rename(ringed, 32);
		Assert.Equal(new[] { "Ring(Clone)*0", "Ring(Clone)*0", "Ring(Clone)*0" }, GameObject.FindGameObjectsWithTag("Ring").Select(r => r.name));
		// The profile's outline (8 outer and 8 inner edges, not the 8 seams that two triangles share) swept through the
		// 10 sections, then the profile as the cap at each end.
		Vector3[] tube = Tube();
		Assert.Equal(10 * 16 * 2 + 2 * 16, tube.Length);
		Near(Opening("Pipe_Out").position, Centre(tube.Skip(tube.Length - 32).Take(16).ToArray()));
		Near(Opening(ringed).position, Centre(tube.Skip(tube.Length - 16).ToArray()));
		Mesh mesh = Opening(ringed).Find("Ext").GetComponent<MeshFilter>().sharedMesh;
		int[] before = mesh.triangles;
		Opening(ringed).GetComponent<PipeExtrude>().invertFaces = true;
		GUISettingss.tableIndex = 1;
		Host.Frames(2);
		int[] after = mesh.triangles;
		Assert.Equal(before, after.Select((t, i) => after[i - i % 3 + (3 - i % 3) % 3]));
		Rename(Shape);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Ring"));
	}

	[Fact]
	public void LevelStacksSegmentsAndFreesItsSlotOnDestroy()
	{
		const string name = "Pipe*0*0*0*0*0*2";
		Editor(name);
		Assert.Equal(2, GUISettingss.pipeLevel);
		Assert.Equal(new[] { false, true, false }, GUISettingss.levelsFilled);
		Transform holder = Find(name).transform.Find("Holder");
		Assert.Equal(new[] { 0f, 2f }, Host.Live().Where(o => o.name == "PipeHeight0(Clone)" && o.transform.parent == holder).Select(o => o.transform.position.y));
		Assert.Equal(4, holder.Find("PipeCurve0(Clone)").position.y);
		Assert.All(Path("Pipe_Out", name), p => Assert.Equal(4, p.y, 3));
		UnityEngine.Object.Destroy(Find(name));
		Host.Frame();
		Assert.False(GUISettingss.levelsFilled[1]);
	}

	[Fact]
	public void NewPipeWritesItsShapeAndTheCurrentLevelWhenTheMoveStops()
	{
		GUISettingss.pipeLevel = 1;
		Editor("Pipe*1*2*3");
		Find("Pipe_Out").transform.position = new Vector3(4, 0, 6);
		Host.Frame();
		Assert.NotNull(Find("Pipe*1*2*3"));
		Host.Frame();
		Assert.NotNull(Find("Pipe*1*2*3*0*0*1"));
	}

	[Fact]
	public void TubeBecomesTheSolidColliderWhenPlayStarts()
	{
		Host.Load("Game");
		Host.Frame();
		Transform ext = Opening(Shape).Find("Ext");
		MeshCollider collider = ext.GetComponent<MeshCollider>();
		Until(() => GUISettingss.isPlayStarted);
		Assert.True(collider.isTrigger);
		Host.Frame();
		Assert.False(collider.isTrigger);
		Assert.Same(ext.GetComponent<MeshFilter>().sharedMesh, collider.sharedMesh);
		Assert.Equal(120, collider.sharedMesh.vertices.Length);
	}
}
