using System;
using System.Collections.Generic;
using UnityEngine;
using static GameTest;
using P = PuzzleScene;

// The levels Junction1..11 as their win rules and solutions ask (the level scenes are not in src): the Dalek starts
// on (0, 0) facing +z, the solution leads it over these tiles to the Finish, the switches and enemies its checks
// sense. Level(name) gives the builder for PuzzleScene.Build, Build(name) the level's scene. On levels 5-8 and 11
// IncorrectConditionPopUp is active: their WinningSolution finds it by name (GameObject.Find), which the hint's
// demo needs.
public static class PuzzleLevels
{
	public static Action<PuzzleScene> Level(string name)
	{
		switch (name)
		{
			case "Junction2": return l => { l.Row(2); Switch(l, -2, 1, 0); };
			// Move 3, wait, move 2, left, wait, move 3.
			case "Junction3": return l => { l.Row(6); Line(l, -2, -1, 5); l.Tile(-3, 5, "Finish"); };
			// Move 4, shoot left, move 2, shoot left, move 7 to the left.
			case "Junction4": return l => { l.Row(7); Line(l, -6, -1, 6); l.Tile(-7, 6, "Finish"); l.EnemyDalek(-2, 4, "red"); };
			// Hovering 8 tiles up, then 2 to the left.
			case "Junction5": return l => { l.Row(9); l.Tile(-1, 8); l.Tile(-2, 8, "Finish"); l.incorrectPopUp.SetActive(true); };
			case "Junction6": return Burn;
			case "Junction7": return Sontarans;
			case "Junction8": return Switches;
			// A red Dalek ahead after 2 moves sends the Dalek left, 3 tiles.
			case "Junction9": return l => { l.Row(3); Line(l, -2, -1, 2); Line(l, 1, 3, 2); l.Tile(-3, 2, "Finish"); l.EnemyDalek(0, 4, "red"); LoadsAnswers(l); };
			case "Junction10": return Door;
			// Up to the end of the path, then left along it; an enemy Dalek on the way is shot.
			case "Junction11": return l => { l.Row(4); Line(l, -2, -1, 3); l.Tile(-3, 3, "Finish"); l.EnemyDalek(0, 2, "red"); l.incorrectPopUp.SetActive(true); };
			default: return null;
		}
	}

	// The level's scene: its Winning type, its builder (a Finish one tile ahead for a level without one) and then
	// `more`, unlocking the commands given (Move when none are).
	public static PuzzleScene Build(string name, Action<PuzzleScene> more = null, params CommandList.commands[] unlock)
	{
		Action<PuzzleScene> level = Level(name) ?? (l => l.Tile(0, 1, "Finish"));
		return PuzzleScene.Build(typeof(Winning).Assembly.GetType(name), l => { level(l); if (more != null) more(l); }, unlock.Length > 0 ? unlock : new[] { CommandList.commands.MOVE });
	}

	// Tiles on x = minX..maxX at z.
	public static void Line(PuzzleScene l, int minX, int maxX, int z)
	{
		for (int x = minX; x <= maxX; x++) l.Tile(x, z);
	}

	// A switch (tag Switch, its fifth material the colour a shot turns green) on x, z, at the ground (0) or the
	// hover level (1).
	public static GameObject Switch(PuzzleScene l, int x, int z, int level, GameObject parent = null)
	{
		GameObject s = l.Prop("Switch" + x + "_" + z, x, z, "Switch");
		s.transform.position += Vector3.up * level;
		if (parent != null) s.transform.parent = parent.transform;
		Material[] m = new Material[5];
		for (int i = 0; i < 5; i++) m[i] = new Material((Shader)null) { color = Color.red };
		s.renderer.materials = m;
		return s;
	}

	static void LoadsAnswers(PuzzleScene l)
	{
		Set(l.winning, "lf", l.rootScope.GetComponent<LoadFunction>());
	}

	// Junction6: move 2, right, then burn every other tile of the row; the tiles share the floor texture.
	static void Burn(PuzzleScene l)
	{
		l.Row(3);
		Line(l, 1, 10, 2);
		Material floor = new Material((Shader)null) { name = "Floor", mainTexture = new Texture2D() };
		List<GameObject> burnt = new List<GameObject>(), kept = new List<GameObject>();
		foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<MeshRenderer>())
		{
			if (!r.name.StartsWith("Tile")) continue;
			r.material = floor;
			Vector3 p = r.transform.position;
			if (Mathf.RoundToInt(p.z) == 2 && p.x > 0) (p.x % 2 == 1 ? burnt : kept).Add(r.gameObject);
		}
		Set(l.winning, "originalMaterial", floor);
		Set(l.winning, "listOfCubes", burnt.ToArray());
		Set(l.winning, "unBurntCubes", kept.ToArray());
		Set(l.winning, "burn", GameObject.Find("BurnObject"));
		l.incorrectPopUp.SetActive(true);
	}

	// Junction7: four Sontarans 4 tiles away on each side, the first (ahead) out, the spawner brings the others
	// one by one as they fall; five shots win.
	static void Sontarans(PuzzleScene l)
	{
		GameObject controller = P.Child(null, "SpawnController", typeof(SontaranSpawnController));
		Vector3[] points = { new Vector3(0, 0, 4), new Vector3(-4, 0, 0), new Vector3(0, 0, -4), new Vector3(4, 0, 0) };
		GameObject[] sontarans = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject spot = P.Child(null, "SontaranSpot");
			spot.transform.position = points[i];
			GameObject s = P.Child(spot, "Sontaran_final:Main", typeof(BoxCollider), typeof(MeshRenderer), typeof(Sontaran));
			spot.transform.rotation = Quaternion.Euler(0, 180 - 90 * i, 0);
			s.tag = "Enemy";
			s.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
			s.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
			s.renderer.material = new Material((Shader)null);
			Sontaran so = s.GetComponent<Sontaran>();
			so.bullet = P.Child(s, "Bullet", typeof(MeshRenderer), typeof(BoxCollider));
			so.bullet.renderer.material = s.renderer.material;
			so.bullet.collider.enabled = false;
			so.movement = new[] { new AudioClip("sontaranStep", 1), new AudioClip("sontaranStop", 1) };
			P.Child(s, "CenterOfSpin").SetActive(false);
			s.SetActive(i == 0);
			sontarans[i] = s;
		}
		SontaranSpawnController c = controller.GetComponent<SontaranSpawnController>();
		Set(c, "sontaran", sontarans);
		Set(c, "spawnPoints", points);
		Set(c, "numOfSpawns", 5);
		Junction7 j = (Junction7)l.winning;
		j.bC = l.bullet;
		j.spawnController = c;
		l.incorrectPopUp.SetActive(true);
	}

	// Junction8: along a row of 11 tiles switches stand on the left, low ones shot from the ground after a drop,
	// high ones seen and shot while hovering; the last one three tiles off the row's end.
	static void Switches(PuzzleScene l)
	{
		l.Row(11);
		GameObject parent = P.Child(null, "Switches");
		Switch(l, -1, 2, 0, parent);
		Switch(l, -1, 4, 1, parent);
		Switch(l, -1, 6, 0, parent);
		Switch(l, -3, 10, 0, parent);
		Set(l.winning, "switches", parent);
		l.incorrectPopUp.SetActive(true);
	}

	// Junction10: the Finish 4 tiles ahead, beside the path a Dalek patrolling along a door that opens and shuts.
	static void Door(PuzzleScene l)
	{
		l.Row(4);
		l.Tile(0, 4, "Finish");
		GameObject enemy = l.EnemyDalek(3, 0, "blue");
		Dalek3DEnemy d = enemy.GetComponent<Dalek3DEnemy>();
		Set(d, "dalekHead", P.Child(enemy, "Head"));
		GameObject door = P.Child(null, "Door", typeof(BoxCollider), typeof(Doors));
		door.tag = "Door";
		door.transform.position = new Vector3(2, 0.5f, 2);
		d.door = door.GetComponent<Doors>();
		LoadsAnswers(l);
	}
}
