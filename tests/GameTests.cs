/*
 * Drives a rhythm game's scene frame by frame and checks what players and enemies see and hear.
 * SceneTest rebuilds the scene in its constructor, so each xUnit test starts fresh. It advances
 * the engine in fixed 1/60 s frames and sends input as text commands through Program.Run. It waits
 * for beats by polling the player's BeatObserver mask and captures console text by swapping
 * Console.Out. The three test classes share these helpers and read engine state through
 * Engine.objects and named objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each on a fresh scene of the example.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
	/// <summary>
	/// Screen pixels, as "x y" strings, where clicks land on each of the four stereos; index 0 is
	/// Stereo1 and index 2 is Stereo3.
	/// </summary>
	protected static readonly string[] Stereo = { "220 360", "580 360", "220 120", "580 120" };

	protected SceneTest() { Program.Build(); }

	/// <summary>
	/// First throws if no object has the name, so a renamed scene object fails the test here.
	/// </summary>
	protected static GameObject Go(string name) => Engine.objects.First(o => o.name == name);
	protected static T Get<T>(string name) where T : Component => Go(name).GetComponent<T>();
	protected static GameObject[] Enemies() => Engine.objects.Where(o => o.name == "Enemy(Clone)").ToArray();
	protected static bool OnBeat(GameObject go) => (go.GetComponent<BeatObserver>().beatMask & BeatType.OnBeat) != 0;

	/// <summary>
	/// Each step is one engine frame of 1/60 s, so 60 frames is one second of game time.
	/// </summary>
	protected static void Frames(int n)
	{
		for (; n > 0; n--)
			Engine.Frame(1 / 60f);
	}

	protected static void NextBeat()
	{
		// The do-while always advances at least one frame, so calling this while already on a beat
		// waits for the following beat.
		do Frames(1); while (!OnBeat(Go("Player")));
	}

	protected static void ClickOnBeat(params string[] pixels)
	{
		foreach (string pixel in pixels)
		{
			// Clicking right after the beat frame lands inside the hit window; the extra frame
			// lets the click be handled before the caller checks state.
			NextBeat();
			Program.Run("click " + pixel);
			Frames(1);
		}
	}

	protected static string Output(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The finally restores the real console even when act throws a failing assertion.
		try { act(); } finally { Console.SetOut(console); }
		return output.ToString();
	}
}

public class MusicAndBeatTests : SceneTest
{
	[Fact]
	public void MusicLayersStartWithOnlyTheFirstAudible()
	{
		// Waits past the one-second start before reading the layers.
		Program.Run("wait 1.1");
		AudioSource[] layers = Go("Music").GetComponents<AudioSource>();
		Assert.All(layers, layer => Assert.True(layer.isPlaying && layer.loop));
		Assert.Equal(new[] { 1f, 0f, 0f }, layers.Select(layer => layer.volume));
	}

	[Fact]
	public void BeatsEveryHalfSecondPulseStereosAndTable()
	{
		Transform stereo = Go("Stereo1").transform, table = Go("DJTable").transform;
		ParticleSystem particles = Get<ParticleSystem>("TableParticles");
		List<float> beats = new List<float>();
		// Scans about 3.3 s of frames; with beats at 1, 1.5, 2, 2.5 and 3 s that gives the
		// expected five.
		for (int frame = 1; frame < 200; frame++)
		{
			Frames(1);
			if (!OnBeat(stereo.gameObject))
				continue;
			beats.Add(frame / 60f);
			// Rewinding and stopping the particles first proves that the beat itself restarts them
			// at time 0.
			particles.time = 1;
			particles.Stop();
			Frames(2);
			Assert.InRange(stereo.localScale.x, 1.09f, 1.1f);
			Assert.InRange(table.localScale.x, 1.48f, 1.5f);
			Assert.True(particles.isPlaying && particles.time == 0);
			Frames(15);
			Assert.InRange(stereo.localScale.x, 1.05f, 1.08f);
			// Counts the 17 frames already run inside this branch, so frame stays equal to the
			// elapsed frame count used for the beat times.
			frame += 17;
		}
		Assert.Equal(5, beats.Count);
		Assert.InRange(beats[0], 1f, 1.07f);
		// beats.Skip(1).Zip(beats) pairs each beat with the one before it, so First - Second is
		// the gap between them.
		Assert.All(beats.Skip(1).Zip(beats), pair => Assert.InRange(pair.First - pair.Second, 0.45f, 0.55f));
	}

	[Fact]
	public void RemoveThingsFadesParticlesAndMeshesThenDestroysThem()
	{
		GameObject smoke = Go("SmokePuff"), mesh = new GameObject("Fading");
		mesh.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		mesh.AddComponent<RemoveThings>().isMesh = true;
		// After 61 frames, just over a second, both fades should be at about half alpha; 62 more
		// frames must remove them.
		Frames(61);
		Assert.InRange(smoke.GetComponent<ParticleSystem>().colorOverLifetime.color.gradient.alphaKeys[1].alpha, 0.49f, 0.51f);
		Assert.InRange(mesh.GetComponent<MeshRenderer>().material.color.a, 0.49f, 0.51f);
		Frames(62);
		Assert.DoesNotContain(smoke, Engine.objects);
		Assert.DoesNotContain(mesh, Engine.objects);
	}

	[Fact]
	public void RightAndMiddleClicksAreLogged()
	{
		// The third argument picks the mouse button: 1 logs a right click and 2 a middle click;
		// the waits let each click be processed.
		string output = Output(() => Array.ForEach(new[] { "click 100 100 1", "wait 0.02", "click 100 100 2", "wait 0.02" }, Program.Run));
		Assert.Equal("Pressed right click." + Environment.NewLine + "Pressed middle click." + Environment.NewLine, output);
	}
}

public class PlayerTests : SceneTest
{
	[Fact]
	public void ClickOnBeatSelectsTheStereoAndClickOnFloorDoesNothing()
	{
		RaveTriangles triangles = Get<RaveTriangles>("Player");
		// 400 300 hits only the floor, so slot 0 must stay empty.
		ClickOnBeat("400 300");
		Assert.Null(triangles.storedObjects[0]);
		ClickOnBeat(Stereo[0]);
		Assert.Same(Go("Stereo1"), triangles.storedObjects[0]);
		Assert.Contains(Go("MiscSounds").GetComponents<AudioSource>().Take(2), source => source.isPlaying);
		Assert.True(Get<ParticleSystem>("StereoParticles1").isPlaying);
		Frames(20);
		// Twenty frames after the selection the trail has moved to within 0.2 of the chosen
		// stereo.
		Assert.True(Vector3.Distance(Go("Trail").transform.position, Go("Stereo1").transform.position) < 0.2f);
	}

	[Fact]
	public void ClosingTheTriangleMakesAPrismThatFadesInAndOut()
	{
		// Returning to the first stereo closes the triangle; the prism is then the newest object.
		ClickOnBeat(Stereo[0], Stereo[1], Stereo[2], Stereo[0]);
		GameObject prism = Engine.objects.Last();
		Assert.Equal(24, prism.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Same(Get<RaveTriangles>("Player").prismMaterial, prism.GetComponent<MeshRenderer>().material);
		Assert.Null(Get<RaveTriangles>("Player").storedObjects[0]);
		// On both a finished triangle and a miss the trail takes the bad gradient and the stored
		// slots are cleared.
		Assert.Same(Get<SelectedGameObject>("Player").badTrailGradient, Get<TrailRenderer>("Trail").colorGradient);
		Assert.True(Go("MiscSounds").GetComponents<AudioSource>()[3].isPlaying);
		// The collider and the zero starting alpha are only asserted one frame after the prism
		// appears.
		Frames(1);
		Assert.True(prism.GetComponent<MeshCollider>().isTrigger && prism.GetComponent<MeshCollider>().convex);
		Assert.Equal(0, prism.GetComponent<MeshRenderer>().material.color.a);
		// Alpha traced over time: near 1 after 45 frames, down to 0.3-0.45 after 120 more, and the
		// prism is gone after 76 further frames.
		Frames(45);
		Assert.InRange(prism.GetComponent<MeshRenderer>().material.color.a, 0.95f, 1f);
		Frames(120);
		Assert.InRange(prism.GetComponent<MeshRenderer>().material.color.a, 0.3f, 0.45f);
		Frames(76);
		Assert.DoesNotContain(prism, Engine.objects);
	}

	[Fact]
	public void OffBeatOrFourthStereoMisses()
	{
		RaveTriangles triangles = Get<RaveTriangles>("Player");
		ClickOnBeat(Stereo[0]);
		// Fifteen frames after a beat is outside the hit window, so this click misses.
		Frames(15);
		string output = Output(() => { Program.Run("click " + Stereo[1]); Frames(1); });
		Assert.Equal("Miss!" + Environment.NewLine, output);
		Assert.Null(triangles.storedObjects[0]);
		Assert.True(Go("MiscSounds").GetComponents<AudioSource>()[2].isPlaying);
		Assert.Same(Get<SelectedGameObject>("Player").badTrailGradient, Get<TrailRenderer>("Trail").colorGradient);
		// A miss leaves ComboNum at 1, the same value it has after one closed triangle.
		Assert.Equal(1, Get<Animator>("DJ").GetInteger("ComboNum"));

		// up to resetTimer after the beat still counts
		ClickOnBeat(Stereo[0], Stereo[1]);
		// Five frames past the beat still counts: the third stereo is stored in slot 2.
		NextBeat();
		Frames(5);
		Program.Run("click " + Stereo[2]);
		Frames(1);
		Assert.Same(Go("Stereo3"), triangles.storedObjects[2]);
		// A fourth stereo that does not close the triangle is a miss and clears the slots.
		Assert.Contains("Miss!", Output(() => ClickOnBeat(Stereo[3])));
		Assert.Null(triangles.storedObjects[0]);
	}

	[Fact]
	public void HitsRaiseTheFeverAndAMissDropsIt()
	{
		Animator dj = Get<Animator>("DJ");
		AudioSource[] layers = Go("Music").GetComponents<AudioSource>();
		MeshRenderer tileA = Get<MeshRenderer>("TileA1"), tileB = Get<MeshRenderer>("TileB1"), speaker = Get<MeshRenderer>("SpeakerL");
		Func<string> tiles = () => tileA.material.name + " " + tileB.material.name;
		// Expected tile materials after each closed triangle; the tiles first change at the second
		// hit.
		string[] tilesAtHit = { "tileNormal tileNormal2", "tileGreen tileYellow", "tileGreen tileYellow" };
		for (int hit = 1; hit <= 3; hit++)
		{
			ClickOnBeat(Stereo[0], Stereo[1], Stereo[2], Stereo[0]);
			Assert.Equal(hit, dj.GetInteger("ComboNum"));
			// Each hit past the first unmutes one more music layer: volumes 1,0,0 then 1,1,0 then
			// 1,1,1.
			Assert.Equal(new[] { 1f, hit > 1 ? 1 : 0, hit > 2 ? 1 : 0 }, layers.Select(layer => layer.volume));
			Assert.Equal(tilesAtHit[hit - 1], tiles());
			Assert.Equal(hit < 3 ? "speaker" : "speakerDiscoL", speaker.material.name);
		}
		// A fourth triangle, then two beats: the two tile materials swap places on each beat, so
		// both orders must appear.
		ClickOnBeat(Stereo[0], Stereo[1], Stereo[2], Stereo[0]);
		HashSet<string> disco = new HashSet<string>();
		for (int beat = 0; beat < 2; beat++)
		{
			NextBeat();
			Frames(1);
			disco.Add(tiles());
		}
		Assert.Equal(new HashSet<string> { "tileGreen tileYellow", "tileYellow tileGreen" }, disco);

		// An off-beat click misses and puts tiles, speaker, combo and music layers back to their
		// starting state.
		Frames(15);
		Program.Run("click " + Stereo[1]);
		Frames(1);
		Assert.Equal("tileNormal tileNormal2", tiles());
		Assert.Equal("speaker", speaker.material.name);
		Assert.Equal(1, dj.GetInteger("ComboNum"));
		Assert.Equal(new[] { 1f, 0, 0 }, layers.Select(layer => layer.volume));
	}

	[Fact]
	public void TransmissionLinesRunFromTheLastPoint()
	{
		// One frame runs first; the first line is then expected to start at (0.5, 0.25, 0).
		Frames(1);
		LineManager lines = Get<LineManager>("Player");
		lines.CreateTransmissionLine(3, 1);
		lines.CreateTransmissionLine(-3, -3);
		LineRenderer[] made = Engine.objects.Where(o => o.tag == "LINE").Select(o => o.GetComponent<LineRenderer>()).ToArray();
		// Each line starts where the previous one ended, and y is 0.25 whatever the arguments.
		Assert.Equal(new[] { "(0.50, 0.25, 0.00)", "(3.00, 0.25, 1.00)", "(3.00, 0.25, 1.00)", "(-3.00, 0.25, -3.00)" },
			made.SelectMany(line => new[] { line.GetPosition(0).ToString(), line.GetPosition(1).ToString() }));
		Assert.All(made, line => Assert.True(line.startWidth == 0.1f && line.endWidth == 0.1f && line.startColor.Equals(Color.blue)));
		Assert.All(made, line => Assert.Equal("Particles/Multiply", line.material.shader.name));
	}
}

public class EnemyTests : SceneTest
{
	[Fact]
	public void WavesGoOutToTheSpawnersInTurn()
	{
		EnemyManager manager = Get<EnemyManager>("EnemyManager");
		// Setting both delay bounds to 0.1 s makes spawn timing fixed, so the enemy counts per
		// side can be asserted exactly.
		manager.timerToNextSpawn = 2;
		foreach (EnemySpawner spawner in manager.enemySpawners)
			spawner.spawnDelayMinTime = spawner.spawnDelayMaxTime = 0.1f;
		GameObject prefab = manager.enemySpawners[0].enemies[0];
		// Left (x < 0) and right (x > 0) counts after each 120-frame step: first 2 on the left,
		// then 4 on the right, then 2 more on each side.
		int[][] expected = { new[] { 2, 0 }, new[] { 2, 4 }, new[] { 4, 6 } };
		Frames(40);
		foreach (int[] counts in expected)
		{
			Frames(120);
			GameObject[] enemies = Enemies();
			Assert.Equal(counts, new[] { enemies.Count(e => e.transform.position.x < 0), enemies.Count(e => e.transform.position.x > 0) });
			// The static NUM_ENEMIES counter must match the enemies actually in the scene.
			Assert.Equal(enemies.Length, EnemyManager.NUM_ENEMIES);
		}
		Frames(120);
		Assert.InRange(Enemies().Length, 15, 16);
		foreach (GameObject enemy in Enemies())
		{
			Vector3 end = enemy.GetComponent<Enemy>().endPoint, bound = Go(end.x < 0 ? "EndBound1" : "EndBound2").transform.position;
			// Each end point lies within 0.5 in x and 0.25 in z of the end bound on its own side,
			// at y 0.
			Assert.True(Math.Abs(end.x - bound.x) <= 0.5f && Math.Abs(end.z - bound.z) <= 0.25f && end.y == 0);
		}
		// Spawning must leave the prefab itself unmoved and without the OnBeat flag.
		Assert.Equal(Vector3.zero, prefab.transform.position);
		Assert.False(prefab.GetComponent<BeatObserver>().beatMask.HasFlag(BeatType.OnBeat));
	}

	[Fact]
	public void EnemyMarchesOnTheBeatDancesAtTheEndAndFliesAway()
	{
		Get<EnemyManager>("EnemyManager").timerToNextSpawn = 1;
		while (Enemies().Length == 0)
			Frames(1);
		GameObject enemy = Enemies()[0];
		Enemy script = enemy.GetComponent<Enemy>();
		Animator body = enemy.GetComponentInChildren<Animator>();
		Frames(1);
		Vector3 start = enemy.transform.position;
		// After one frame the new enemy faces straight at its end point.
		Assert.True(Vector3.Distance(enemy.transform.forward, (script.endPoint - start).normalized) < 0.01f);
		bool hopped = false;
		for (int beats = 0; beats < 8; )
		{
			Frames(1);
			hopped |= body.GetBool("toHop");
			beats += OnBeat(enemy) ? 1 : 0;
		}
		Assert.True(hopped);
		// Over eight beats it must hop at least once and cover about one unit.
		Assert.InRange(Vector3.Distance(start, enemy.transform.position), 0.95f, 1.05f);

		// Waits at most one minute of frames for the enemy to reach its end point and start
		// dancing.
		for (int frame = 0; frame < 60 * 60 && !body.GetBool("toDance"); frame++)
			Frames(1);
		Assert.True(Vector3.Distance(enemy.transform.position, script.endPoint) < 0.2f);
		Assert.False(body.GetBool("toHop"));
		// The enemy is still on the ground 238 frames after it starts dancing.
		Frames(238);
		Assert.Equal(0, enemy.transform.position.y);
		float highest = 0;
		for (int frame = 0; frame < 300 && Engine.objects.Contains(enemy); frame++)
		{
			// highest holds the height from the frame before removal, which must be between 14 and
			// 15.
			highest = enemy.transform.position.y;
			Frames(1);
		}
		Assert.DoesNotContain(enemy, Engine.objects);
		Assert.InRange(highest, 14f, 15f);
		Assert.Equal(Enemies().Length, EnemyManager.NUM_ENEMIES);
	}

	[Fact]
	public void PrismKillsTheEnemiesInsideIt()
	{
		Get<EnemyManager>("EnemyManager").timerToNextSpawn = 2;
		// Waits until enemies stand both near (z > -2.5) and far (z < -4), so the prism will hold
		// some of them and miss others.
		while (!Enemies().Any(e => e.transform.position.z > -2.5f) || !Enemies().Any(e => e.transform.position.z < -4))
			Frames(1);
		ClickOnBeat(Stereo[0], Stereo[1], Stereo[2], Stereo[0]);
		// The boxes are taken before the frame that builds the prism's collider; enemies whose
		// boxes touch its bounds must dance, the others must not.
		Dictionary<GameObject, Bounds> boxes = Enemies().ToDictionary(e => e, e => e.GetComponent<BoxCollider>().bounds);
		Frames(1);
		Bounds prism = Engine.objects.Last(o => o.GetComponent<MeshCollider>() != null).GetComponent<MeshCollider>().bounds;
		ILookup<bool, GameObject> inside = boxes.Keys.ToLookup(e => boxes[e].Intersects(prism));
		Assert.NotEmpty(inside[true]);
		Assert.NotEmpty(inside[false]);
		Assert.All(inside[true], e => Assert.True(e.GetComponentInChildren<Animator>().GetBool("toDance")));
		Assert.All(inside[false], e => Assert.False(e.GetComponentInChildren<Animator>().GetBool("toDance")));
		// Seven seconds later every enemy that was inside has been removed.
		Frames(7 * 60);
		Assert.All(inside[true], e => Assert.DoesNotContain(e, Engine.objects));
	}
}
