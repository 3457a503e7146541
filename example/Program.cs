// The start: does the Unity player's part. It builds the game's scene in code, with named placeholder
// materials and no art, then reads commands, one a line: click X Y [BUTTON], wait SECONDS, show.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Builds the scene once, then runs each line from standard input until input ends. Scripts get
	/// Awake, Start and Update only inside frames, so nothing in the scene runs until the first
	/// wait. A number that fails to parse throws out of Main and ends the run.
	/// </summary>
	public static void Main()
	{
		Build();
		string line;
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	public static void Run(string line)
	{
		// Blank lines are skipped, and words may be separated by more than one space.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		// X and Y are screen pixels on the 800 by 600 camera. BUTTON defaults to 0 and must be 0,
		// 1 or 2. The click is only recorded: the next frame's Update sees it, and that frame then
		// clears it. wait runs round(SECONDS × 60) frames of 1/60 s each, so wait 0.5 gives 30
		// frames, and wait 0.005 rounds to 0 and does nothing.
		if (w[0] == "click" && w.Length >= 3)
			Engine.Click(w.Length > 3 ? int.Parse(w[3]) : 0, new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
		else if (w[0] == "wait" && w.Length == 2)
			for (int frames = (int)Math.Round(float.Parse(w[1]) * 60); frames > 0; frames--)
				Engine.Frame(1 / 60f);
		else if (w[0] == "show")
		{
			// Lists the scene's objects in creation order, and the prefab is not among them.
			// Skip(1) drops the Transform, which is always the first component. Every other
			// component prints through its ToString.
			foreach (GameObject go in Engine.objects)
				Console.WriteLine($"{go.name} {go.transform.position} scale {go.transform.localScale} {string.Join(" ", go.GetComponents<Component>().Skip(1))}");
			Console.WriteLine("NUM_ENEMIES " + EnemyManager.NUM_ENEMIES);
		}
		else
			Console.WriteLine("Commands: click X Y [BUTTON], wait SECONDS, show");
	}

	/// <summary>
	/// Components are added in the order given. That is also the order in which their scripts get
	/// Awake and Start in the first frame. A RequireComponent attribute may add other components
	/// ahead of them.
	/// </summary>
	static GameObject Make(string name, float x, float y, float z, params Type[] parts)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		foreach (Type part in parts)
			go.AddComponent(part);
		return go;
	}

	/// <summary>
	/// The child is made at the parent's world position, and parenting keeps that position, so its
	/// local offset is zero.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] parts)
	{
		Vector3 p = parent.transform.position;
		GameObject child = Make(name, p.x, p.y, p.z, parts);
		child.transform.parent = parent.transform;
		return child;
	}

	static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

	static GameObject Tile(string name, float x, float z, Material material)
	{
		GameObject tile = Make(name, x, 0, z, typeof(MeshRenderer));
		tile.GetComponent<MeshRenderer>().material = material;
		return tile;
	}

	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		// A one-second clip: 44100 samples at 44100 Hz, two channels.
		source.clip = AudioClip.Create(clip, 44100, 2, 44100, false);
		return source;
	}

	/// <summary>
	/// spawnBound sits at z -4.5 and is widened to 2 on x. endBound sits at z 2.5, with x a third
	/// of the spawn's: for x = -1.5 the end box is centred at x -0.5. The spawner object itself
	/// stays at the origin.
	/// </summary>
	static EnemySpawner Spawner(int i, float x, GameObject prefab)
	{
		EnemySpawner spawner = Make("EnemySpawner" + i, 0, 0, 0, typeof(EnemySpawner)).GetComponent<EnemySpawner>();
		spawner.spawnBound = Make("SpawnBound" + i, x, 0, -4.5f);
		spawner.spawnBound.transform.localScale = new Vector3(2, 1, 1);
		spawner.endBound = Make("EndBound" + i, x / 3, 0, 2.5f);
		spawner.endBound.transform.localScale = new Vector3(1, 1, 0.5f);
		spawner.enemies = new[] { prefab };
		return spawner;
	}

	// A fresh scene: what the game's Unity scene holds, in the state that the scripts expect.
	public static void Build()
	{
		// Resetting first means that calling Build again gives a new scene rather than a second
		// copy.
		Engine.Reset();
		// The camera looks straight down from y 10 with orthographic size 5. The view then spans x
		// ±6.67 and z ±5, with +z at the top of the screen.
		Camera camera = Make("Camera", 0, 10, 0, typeof(Camera)).GetComponent<Camera>();
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		camera.orthographic = true;

		GameObject music = Make("Music", 0, 0, 0);
		AudioSource[] layers = { Sound(music, "layer1"), Sound(music, "layer2"), Sound(music, "layer3") };
		MusicSynchronizer synchronizer = music.AddComponent<MusicSynchronizer>();
		synchronizer.audioSources = layers;
		music.AddComponent<BeatCounter>();

		GameObject misc = Make("MiscSounds", 0, 0, 0);
		MiscSounds sounds = misc.AddComponent<MiscSounds>();
		sounds.transition = new[] { Sound(misc, "transition1"), Sound(misc, "transition2") };
		sounds.fail = Sound(misc, "fail");
		sounds.prismComplete = Sound(misc, "prismComplete");

		GameObject dj = Make("DJ", 0, 0, 4, typeof(Animator), typeof(DJAnimation));
		Child(Make("DJTable", 0, 0.5f, 3, typeof(DJTable)), "TableParticles", typeof(ParticleSystem));

		// screen pixels (800 x 600): Stereo1 220,360  Stereo2 580,360  Stereo3 220,120  Stereo4 580,120
		for (int i = 0; i < 4; i++)
		{
			// Stereo1 to Stereo4 stand at x -3 or 3 by the parity of i, and at z 1 for the first
			// two and -3 for the rest. Stereo1 at (-3, 1) maps to pixel x (-3/6.67 + 1)/2 × 800 =
			// 220 and pixel y (1/5 + 1)/2 × 600 = 360.
			GameObject stereo = Make("Stereo" + (i + 1), i % 2 == 0 ? -3 : 3, 0.5f, i < 2 ? 1 : -3, typeof(BoxCollider), typeof(Stereo));
			stereo.tag = "STEREO";
			Child(stereo, "StereoParticles" + (i + 1), typeof(ParticleSystem));
		}

		// The trail starts where the DJ stands, which is also the position set below as the
		// player's startPosition.
		GameObject trail = Make("Trail", 0, 0, 4, typeof(TrailRenderer), typeof(ParticleSystem));
		trail.GetComponent<TrailRenderer>().material = Mat("trail");
		// All five player scripts share one GameObject. The fields set below link them to the
		// camera, the DJ, the music and the tiles.
		GameObject player = Make("Player", 0, 0, 0, typeof(SelectedGameObject), typeof(LineManager), typeof(RaveTriangles), typeof(FeverManager), typeof(InputController));
		SelectedGameObject selected = player.GetComponent<SelectedGameObject>();
		selected.startPosition = dj;
		selected.trailEffect = trail;
		selected.badTrailGradient = new Gradient();
		player.GetComponent<RaveTriangles>().prismMaterial = Mat("prism");

		FeverManager fever = player.GetComponent<FeverManager>();
		fever.musicSynchronizer = synchronizer;
		fever.DJAnim = dj.GetComponent<DJAnimation>();
		fever.tileNormal = Mat("tileNormal");
		fever.tileNormal2 = Mat("tileNormal2");
		fever.tileGreen = Mat("tileGreen");
		fever.tileYellow = Mat("tileYellow");
		// The four tiles form a 2 by 2 checkerboard at x ±1.5 and z -2 or 0. Type one lies on one
		// diagonal and type two on the other.
		fever.tileTypeOne = new[] { Tile("TileA1", -1.5f, -2, fever.tileNormal), Tile("TileA2", 1.5f, 0, fever.tileNormal) };
		fever.tileTypeTwo = new[] { Tile("TileB1", 1.5f, -2, fever.tileNormal2), Tile("TileB2", -1.5f, 0, fever.tileNormal2) };
		fever.parallelObjects = new[] { Tile("SpeakerL", -5, 4, Mat("speaker")), Tile("SpeakerR", 5, 4, Mat("speaker")) };
		fever.parallelMaterials = new[] { Mat("speakerDiscoL"), Mat("speakerDiscoR") };

		InputController input = player.GetComponent<InputController>();
		input.camera = camera;
		input.lm = player.GetComponent<LineManager>();
		input.raveTri = player.GetComponent<RaveTriangles>();
		input.fever = fever;

		GameObject prefab = Make("Enemy", 0, 0, 0, typeof(Enemy), typeof(BoxCollider), typeof(Rigidbody));
		prefab.transform.localScale = new Vector3(0.5f, 1, 0.5f);
		Child(prefab, "EnemyBody", typeof(Animator));
		// Prefab is called after EnemyBody is attached, because it takes out only the children
		// present at that moment. Out of the scene, the prefab gets no frame messages, and
		// Instantiate copies it together with its child.
		Engine.Prefab(prefab);
		EnemyManager manager = Make("EnemyManager", 0, 0, 0, typeof(EnemyManager)).GetComponent<EnemyManager>();
		// Two spawners, with lanes at x -1.5 and 1.5, share the one prefab.
		manager.enemySpawners = new[] { Spawner(1, -1.5f, prefab), Spawner(2, 1.5f, prefab) };

		// The tag and flag are set before any frame runs, so the scripts on this object already
		// see them at Awake.
		GameObject smoke = Make("SmokePuff", 0, 0.5f, -1, typeof(ParticleSystem), typeof(RemoveThings));
		smoke.tag = "ParticleEffect";
		smoke.GetComponent<RemoveThings>().isParticle = true;
	}
}
