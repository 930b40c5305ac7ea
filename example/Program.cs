// Plays the engine's part: builds the scenes "Begin" and "01" as their scene files would hold them, runs a frame
// of 0.02 s for each typed line (input, a physics report or a button's message) and prints what the player sees.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Game.Open (args.Length > 0 ? args[0] : "Begin");
Console.WriteLine (Game.View ());
for (string line; Engine.quit == false && (line = Console.ReadLine ()) != null; )
	Console.WriteLine (Game.Type (line));

public static class Game {

	public static string scene;

	static GameObject Make (string name, GameObject parent = null) {
		GameObject g = new GameObject (name);
		if (parent != null)
			g.transform.parent = parent.transform;
		return g;
	}

	// 预制体不在场景中
	static GameObject Prefab (string name) {
		GameObject g = new GameObject (name);
		Engine.scene.Remove (g);
		return g;
	}

	static GameObject Sounds (string clips) {
		GameObject g = Make ("EventSystem");
		foreach (string clip in clips.Split (' '))
			g.AddComponent<AudioSource> ().clip = new AudioClip { name = clip };
		return g;
	}

	static Transform Buff (string message) {
		GameObject g = Prefab ("Buff");
		g.tag = "BUFF";
		g.AddComponent<Buff> ().Message = message;
		return g.transform;
	}

	public static void Open (string name) {
		Engine.scene.Clear ();
		Engine.load = null;
		scene = name;
		Engine.played.Clear ();
		if (name == "Begin") {
			Make ("SaveLoader").AddComponent<LoadSave> ();
			GameObject canvas = Make ("SelectLevelCanvas");
			canvas.AddComponent<CanvasScaler> ().referenceResolution = new Vector2 (1080, 1920);
			canvas.AddComponent<SelevtLevel> ();
			canvas.AddComponent<Animation> ();
			UIAnimation animation = canvas.AddComponent<UIAnimation> ();
			animation.enter = new AnimationClip { name = "enter" };
			animation.quit = new AnimationClip { name = "quit" };
			GameObject preview = Make ("Preview", canvas);
			for (int i = 1; i <= 5; i++) {
				GameObject level = Make ("Level" + i, preview);
				Make ("Locked", level);
				Make ("Record", level).AddComponent<Text> ();
			}
			Sounds ("UIEnter UIQuit Left Right").AddComponent<UISound> ();
		} else {
			MapInform map = Make ("Map").AddComponent<MapInform> ();
			map.ScoreUI = Make ("Score");
			map.ScoreUI.AddComponent<Text> ().text = "Score:0";
			map.ScoreUI.AddComponent<Animation> ();
			map.Life = Prefab ("Life");
			map.Life.tag = "LIFE";
			map.GameHelper = Make ("GameHelper");
			map.GameHelper.SetActive (false);
			map.PauseCanvas = Make ("PauseCanvas");
			map.PauseCanvas.SetActive (false);
			BrickCollide brick = Prefab ("Brick").AddComponent<BrickCollide> ();
			brick.Buffs = new [] { Buff ("LaunchTwoBall"), Buff ("SpeedUp") };
			map.Brick = brick.transform;
			map.Wall = Make ("Wall").AddComponent<Collider> ().transform;
			GameObject player = Make ("Player");
			player.transform.rotation = Quaternion.Euler (0, 0, 90);
			player.AddComponent<Collider> ();
			PlayerControl control = player.AddComponent<PlayerControl> ();
			control.enabled = false;
			control.PCMode = true;
			GameObject ball = Prefab ("Ball");
			ball.AddComponent<Rigidbody> ();
			ball.AddComponent<BallControl> ();
			control.Ball = ball.transform;
			Sounds ("hitBrick launch dead succeed gameover pause brickCrack clickUIEnter clickUIQuit").AddComponent<SoundFXManager> ();
			GameObject succeed = Make ("Succeed");
			succeed.AddComponent<Text> ();
			Make ("NextLevel", succeed);
			Make ("Game Over");
		}
		Engine.Frame (0.02f);
	}

	static GameObject[] With<T> () {
		return Engine.scene.Where (g => g.GetComponent<T> () != null).ToArray ();
	}

	// 已发射的球
	static GameObject[] Balls () {
		return With<BallControl> ().Where (b => b.GetComponent<Rigidbody> ().velocity.y != 0).ToArray ();
	}

	// 物理引擎向相撞的两者报告
	static void Collide (GameObject a, GameObject b) {
		a.SendMessage ("OnCollisionEnter", new Collision { gameObject = b });
		b.SendMessage ("OnCollisionEnter", new Collision { gameObject = a });
	}

	public static string Type (string line) {
		string[] word = line.Trim ().Split (' ');
		GameObject[] balls = Balls ();
		GameObject[] buffs = GameObject.FindGameObjectsWithTag ("BUFF");
		Engine.played.Clear ();
		if (word[0] == "a" || word[0] == "d")
			Input.held = word[0] == "a" ? KeyCode.A : KeyCode.D;
		else if (word[0] == "esc" || word[0] == "+" || word[0] == "-")
			Input.pressed = word[0] == "esc" ? KeyCode.Escape : word[0] == "+" ? KeyCode.KeypadPlus : KeyCode.KeypadMinus;
		else if (word[0] == "click")
			Input.click = true;
		else if (word[0] == "touch")
			Input.touches = new [] { new Touch { position = new Vector2 (float.Parse (word[1]), 0) } };
		else if (word[0] == "send" && word.Length > 2)
			GameObject.Find (string.Join (" ", word[1..^1]))?.SendMessage (word[^1]);
		else if (word[0] == "hit" && balls.Length > 0) {
			GameObject brick = With<BrickCollide> ().ElementAtOrDefault (word.Length > 1 ? int.Parse (word[1]) - 1 : 0);
			if (brick != null)
				Collide (brick, balls[0]);
		} else if (word[0] == "fall" && balls.Length > 0)
			balls[0].SendMessage ("OnTriggerEnter", GameObject.Find ("Wall").GetComponent<Collider> ());
		else if (word[0] == "catch" && buffs.Length > 0)
			buffs[0].SendMessage ("OnTriggerEnter", GameObject.Find ("Player").GetComponent<Collider> ());
		else if (word[0] == "clash" && balls.Length > 1)
			Collide (balls[0], balls[1]);
		Engine.Frame (0.02f);
		if (Engine.load != null)
			Open (Engine.load);
		return View ();
	}

	public static string View () {
		string view = "[" + scene + "] ";
		if (scene == "Begin") {
			view += "preview Level" + (1 - (int)Math.Round (GameObject.Find ("Preview").transform.position.x / 1200));
			for (int i = 1; i <= 5; i++) {
				string level = "SelectLevelCanvas/Preview/Level" + i;
				view += " | " + (GameObject.Find (level + "/Locked") != null ? "Level" + i + " locked" : GameObject.Find (level + "/Record").GetComponent<Text> ().text);
			}
			Animation animation = GameObject.Find ("SelectLevelCanvas")?.GetComponent<Animation> ();
			if (animation != null && animation.isPlaying)
				view += " | animation " + animation.clip.name;
		} else {
			view += GameObject.Find ("Score").GetComponent<Text> ().text + " | lives " + GameObject.FindGameObjectsWithTag ("LIFE").Length
				+ " | bricks " + With<BrickCollide> ().Length + " | balls " + string.Join (" ", With<BallControl> ().Select (b => b.GetComponent<Rigidbody> ().velocity).Select (v => v.y == 0 ? "on-paddle" : "(" + v.x + ", " + v.y + ")"))
				+ " | buffs " + GameObject.FindGameObjectsWithTag ("BUFF").Length + " | paddle x " + GameObject.Find ("Player").transform.position.x.ToString ("0.00") + " | time x" + Time.timeScale;
			foreach (GameObject panel in Engine.scene.Where (g => g.activeInHierarchy && new [] { "Succeed", "NextLevel", "Game Over", "PauseCanvas", "GameHelper" }.Contains (g.name)))
				view += " | " + (panel.GetComponent<Text> ()?.text ?? panel.name);
		}
		if (Engine.played.Count > 0)
			view += " | sounds " + string.Join (" ", Engine.played.Select (s => s.clip.name + (s.clip.name == "brickCrack" ? " (pitch " + s.pitch + ")" : "")));
		return view.Replace ('\n', ' ');
	}
}
