// The host's scene builder: makes each scene's objects as the game's scenes hold them, with blank
// placeholders for the art (skins, flags, stars, images, sounds, meshes and materials).
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// An unknown level name builds nothing; About gets only the navigation script.
	/// </summary>
	public static void Build(string level)
	{
		if (level == "Intro") Intro();
		else if (level == "Settings") Settings();
		else if (level == "Game") Game();
		else if (level == "Editor") Editor();
		else if (level == "About") Add<GUINavegation>(new GameObject("About"));
	}

	/// <summary>
	/// With a null parent the local position is the world position; each listed component is added
	/// and then blanked.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = position;
		foreach (Type type in components) Blank(o.AddComponent(type));
		return o;
	}

	static T Add<T>(GameObject o) where T : Component
	{
		return (T)Blank(o.AddComponent<T>());
	}

	// Gives every skin, image and sound field of a script a blank placeholder named after the field.
	static Component Blank(Component script)
	{
		// GetFields lists public fields, static ones included; array fields such as Texture2D[]
		// aren't matched, so Settings fills those by hand.
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(GUISkin)) field.SetValue(script, new GUISkin { name = field.Name });
			else if (field.FieldType == typeof(Texture2D)) field.SetValue(script, new Texture2D(32, 32) { name = field.Name });
			else if (field.FieldType == typeof(AudioClip)) field.SetValue(script, new AudioClip { name = field.Name });
		}
		return script;
	}

	/// <summary>
	/// Names count from zero: Materials("pipe", 6) gives pipe0 to pipe5.
	/// </summary>
	static Material[] Materials(string name, int count)
	{
		Material[] materials = new Material[count];
		for (int i = 0; i < count; i++) materials[i] = new Material { name = name + i };
		return materials;
	}

	static void Intro()
	{
		GameObject intro = Make("Intro", null, Vector3.zero, typeof(AudioSource), typeof(PlayIntroSound));
		// PlayIntroSound plays this clip on Start, at the saved effects volume.
		intro.GetComponent<AudioSource>().clip = new AudioClip { name = "intro" };
	}

	static void Settings()
	{
		GameObject settings = Make("Settings", null, Vector3.zero, typeof(TableDownloader), typeof(GUINavegation));
		GUISettingss gui = Add<GUISettingss>(settings);
		// 200x150 matches the preview size that table files carry.
		gui.loadingImage = new Texture2D(200, 150) { name = "loading" };
		gui.checkedImage = new Texture2D(20, 20) { name = "checked" };
		// Five star slots are left null; the twelve flag skins are named flag0 to flag11.
		gui.stars = new Texture2D[5];
		gui.skinFlags = new GUISkin[12];
		for (int i = 0; i < 12; i++) gui.skinFlags[i] = new GUISkin { name = "flag" + i };
	}

	static void MainCamera(Type type)
	{
		// The MainCamera tag is what Camera.main looks up; the camera sits at (0, 20, -25).
		Make("Main Camera", null, new Vector3(0, 20, -25), typeof(Camera), type).tag = "MainCamera";
	}

	static void Game()
	{
		GameObject game = Make("Game", null, Vector3.zero, typeof(GUINavegation));
		GUIGame gui = game.AddComponent<GUIGame>();
		MainCamera(typeof(GameCamera));
		Transform table = Make("Table", null, Vector3.zero, typeof(AudioSource), typeof(TableControl)).transform;
		TableControl tableControl = table.GetComponent<TableControl>();
		tableControl.selectedChildren = new GameObject[] { Make("Floor", table, Vector3.zero, typeof(MeshRenderer)) };
		tableControl.myTextures = Materials("table", 3);
		// The ball starts at (2, 0.6, -18.5), half a unit in front of the plunger at z -19, with
		// the spring a unit further back at -20; GUIGame.Start makes it the active ball.
		gui.ball = Make("Ball", null, new Vector3(2, 0.6f, -18.5f), typeof(Rigidbody), typeof(Collider), typeof(BallControl));

		PlungerControl plunger = Make("Plunger", table, new Vector3(2, 0.5f, -19), typeof(AudioSource), typeof(PlungerControl)).GetComponent<PlungerControl>();
		plunger.theSpring = Make("Spring", table, new Vector3(2, 0.5f, -20)).transform;
		plunger.myAudio = plunger.GetComponent<AudioSource>();

		// The slingshot gets an empty SubObstacle child.
		Make("SubObstacle", Make("Slingshot", table, new Vector3(-3, 0.5f, -12), typeof(AudioSource), typeof(SlingshotControl)).transform, Vector3.zero);
		Make("Spinner", table, new Vector3(0, 0.5f, -5), typeof(Rigidbody), typeof(SpinnerControl));
		GameObject ramp = Make("Ramp", table, new Vector3(4, 0.5f, 0), typeof(MeshRenderer), typeof(RampControl));
		ramp.GetComponent<RampControl>().mainMaterials = Materials("ramp", 3);
		ramp.GetComponent<RampControl>().transMaterials = Materials("rampGlass", 3);
		// RampCol and, below, Vortex are triggers, so the ball passes through them.
		Make("RampCol", ramp.transform, new Vector3(0, 0, 2), typeof(Collider), typeof(RampCol)).GetComponent<Collider>().isTrigger = true;

		// The roller launches along its grandparent's forward.
		Transform rollerHolder = Make("RollerHolder", Make("RollerBase", table, new Vector3(-4, 0.5f, 0)).transform, Vector3.zero).transform;
		// Roller1 and Roller2 sit half a unit either side of the roller along x.
		RollerControl roller = Make("Roller", rollerHolder, Vector3.zero, typeof(RollerControl)).GetComponent<RollerControl>();
		roller.roller1 = Make("Roller1", roller.transform, new Vector3(-0.5f, 0, 0)).transform;
		roller.roller2 = Make("Roller2", roller.transform, new Vector3(0.5f, 0, 0)).transform;

		Make("Saucer1", table, new Vector3(0, 0.5f, 5), typeof(Saucer1Control));
		Saucer2Control saucer2 = Make("Saucer2", table, new Vector3(-2, 0.5f, 8), typeof(Rigidbody), typeof(AudioSource), typeof(Saucer2Control)).GetComponent<Saucer2Control>();
		// Saucer2 and ChildSaucer carry the same components; the first links to the second through
		// child, and a second Ball, tagged SupBall, rests 0.3 above the child saucer.
		saucer2.child = Make("ChildSaucer", table, new Vector3(2, 0.5f, 8), typeof(Rigidbody), typeof(AudioSource), typeof(Saucer2Control)).GetComponent<Saucer2Control>();
		Make("Ball", saucer2.child.transform, new Vector3(0, 0.3f, 0), typeof(Rigidbody), typeof(Collider), typeof(BallControl)).tag = "SupBall";

		Make("Seesaw", table, new Vector3(3, 0.5f, 10), typeof(Rigidbody), typeof(SesawControl));
		Make("Whirlwind", table, new Vector3(-3, 0.5f, 12), typeof(AudioSource), typeof(WhirlwindControl));
		Make("Vortex", table, new Vector3(0, 1, 14), typeof(Collider), typeof(PipeVortex)).GetComponent<Collider>().isTrigger = true;
		Make("Wall", table, new Vector3(6, 0.5f, 0), typeof(AudioSource), typeof(WallSound));
		// The letter's material starts mid-grey (0.5, 0.5, 0.5), the colour that show reports for
		// it.
		Make("Letter", table, new Vector3(0, 0.5f, 16), typeof(MeshRenderer), typeof(LetterAnimation)).GetComponent<MeshRenderer>().material = new Material { name = "letter", color = new Color(0.5f, 0.5f, 0.5f) };
		// The Game pipe runs 8 units along x at z 18, with the all-zero shape.
		Pipe("Pipe*0*0*0*0*0*0", new Vector3(-4, 0.5f, 18), new Vector3(4, 0.5f, 18));
	}

	static void Editor()
	{
		Make("Editor", null, Vector3.zero, typeof(GUINavegation));
		MainCamera(typeof(EditorCamera));
		// The Editor pipe lies at the origin, 8 units along x, as the scene's only table element.
		Pipe("Pipe*0*0*0*0*0*0", new Vector3(-4, 0, 0), new Vector3(4, 0, 0));
	}

	// A flat ring in the XY plane: the profile that the pipe sweeps along its path.
	static Mesh Ring(string name)
	{
		Mesh mesh = new Mesh { name = name, vertices = new Vector3[16], triangles = new int[48] };
		for (int i = 0; i < 8; i++)
		{
			// Eight points 45° apart: i = 2 gives angle π/2, outer point (0, 0.5, 0) and inner
			// point (0, 0.4, 0) at index 10.
			float angle = i * Mathf.PI / 4;
			mesh.vertices[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 0.5f;
			mesh.vertices[i + 8] = mesh.vertices[i] * 0.8f;
			// Each step gives the quad between outer i, outer next and their inner copies as two
			// triangles, six indices at i * 6; next wraps 7 back to 0 so the ring closes.
			int next = (i + 1) % 8;
			int[] quad = { i, next, i + 8, next, next + 8, i + 8 };
			quad.CopyTo(mesh.triangles, i * 6);
		}
		return mesh;
	}

	/// <summary>
	/// Makes a root object with a renderer and hands it to Host.Prefab, returning what that gives
	/// back.
	/// </summary>
	static GameObject Prefab(string name)
	{
		return Host.Prefab(Make(name, null, Vector3.zero, typeof(MeshRenderer)));
	}

	// A pipe between two openings: each end is an element with FloorControl, whose holder has the
	// pipe piece "Pipe_1" and the opening with PipeExtrude and its tube "Ext". The hole-in element's
	// name holds the shape ("a*b*c*d*curve*mesh*level"); the other's name ends in "_Out".
	public static PipeExtrude[] Pipe(string name, Vector3 from, Vector3 to)
	{
		// The ring, curve and height prefabs, both meshes and the materials are made once and
		// shared by both ends; the saucer and turbine meshes are new for each end.
		GameObject ring = Prefab("Ring");
		ring.tag = "Ring";
		GameObject[] curves = { Prefab("PipeCurve0"), Prefab("PipeCurve1") };
		GameObject[] heights = { Prefab("PipeHeight0"), Prefab("PipeHeight1") };
		Mesh[] meshes = { Ring("tube"), Ring("ringed tube") };
		Material[] materials = Materials("pipe", 6);
		PipeExtrude[] ends = new PipeExtrude[2];
		for (int i = 0; i < 2; i++)
		{
			// End 0 takes the shape name at from, end 1 is "Pipe_Out" at to; each gets a Holder
			// below it.
			Transform holder = Make("Holder", Make(i == 0 ? name : "Pipe_Out", null, i == 0 ? from : to, typeof(FloorControl)).transform, Vector3.zero).transform;
			Make("Pipe_1", holder, Vector3.zero);
			GameObject opening = Make("Opening", holder, Vector3.zero);
			// Ext is a trigger mesh collider; its MeshFilter's mesh is what Program's mesh command
			// prints.
			Make("Ext", opening.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshCollider), typeof(MeshRenderer)).GetComponent<MeshCollider>().isTrigger = true;
			PipeExtrude pipe = opening.AddComponent<PipeExtrude>();
			pipe.ring = ring;
			pipe.pipeCurves = curves;
			pipe.pipeHeights = heights;
			pipe.meshes = meshes;
			pipe.saucerMeshes = new Mesh[] { new Mesh(), new Mesh() };
			pipe.turbineMeshes = new Mesh[] { new Mesh(), new Mesh() };
			pipe.myMaterials = materials;
			pipe.entrance = Make("Entrance", holder, Vector3.zero, typeof(MeshFilter));
			pipe.turbine = Make("Turbine", holder, Vector3.zero, typeof(MeshFilter));
			pipe.myEntrance = Make("EntranceBody", holder, Vector3.zero, typeof(MeshRenderer));
			ends[i] = pipe;
		}
		// Each end's contactTube is the other end's opening, linking the pair.
		ends[0].contactTube = ends[1].transform;
		ends[1].contactTube = ends[0].transform;
		return ends;
	}
}
