// The runner does the engine's part: lays out the scenes (blank art and sound), reads commands, runs frames.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using _conveyor.JamProject;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene in code: objects are placed, tagged and wired to the game's components by
/// setting their fields directly, with named but empty clips in place of assets.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Time.timeScale is reset because a game over can leave it at 0, and Host.Frame scales every
	/// frame's delta by it. Both builders are registered before loading, since LoadScene looks the
	/// name up in the dictionary.
	/// </summary>
	public static void Start()
	{
		Time.timeScale = 1;
		SceneManager.scenes["TitleScreen"] = TitleScreen;
		SceneManager.scenes["GameScene"] = GameScene;
		SceneManager.LoadScene("TitleScreen");
	}

	/// <summary>
	/// A collider is added only when a box size is given, so objects without one are ignored by
	/// Physics.Raycast and Physics.Step. A trigger box reports overlaps but never stops a body.
	/// </summary>
	static GameObject Place(string name, string tag, float x, float y, float z, Vector3? box = null, bool isTrigger = false)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.position = new Vector3(x, y, z);
		if (box != null)
		{
			var collider = go.AddComponent<Collider>();
			collider.size = box.Value;
			collider.isTrigger = isTrigger;
		}
		return go;
	}

	/// <summary>
	/// Inactive panels are skipped by FindObjectsOfType, so components on a hidden panel aren't
	/// found until it is shown.
	/// </summary>
	static GameObject Panel(string name, bool active)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static void TitleScreen()
	{
		var title = new GameObject("TitleScreenManager").AddComponent<TitleScreenManager>();
		// Only Main starts active, and Describe prints the names of whichever panels are active.
		title.mainUI = Panel("Main", true);
		title.creditsUI = Panel("Credits", false);
		title.loadUI = Panel("Loading", false);
		title.tutorialUI = Panel("Tutorial", false);
	}

	static void GameScene()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();

		var manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.gameScreen = Panel("GameScreen", true);
		manager.gameoverScreen = Panel("GameOverScreen", false);
		manager.dangerUI = Panel("DangerScreen", false);
		manager.scoresText = new GameObject("ScoresText").AddComponent<Text>();
		manager.gameOverText = new GameObject("GameOverText").AddComponent<Text>();
		manager.crosshairAnimator = new GameObject("Crosshair").AddComponent<Animator>();
		manager.angerSlider = new GameObject("AngerBar").AddComponent<Image>();
		manager.mainClip = Clip("main");
		manager.dangerClip = Clip("danger");
		manager.gameOverClip = Clip("game over");
		manager.source = manager.gameObject.AddComponent<AudioSource>();
		manager.source.clip = manager.mainClip;
		manager.source.Play();

		var look = Place("Camera", "Player", 0, 1.2f, 0).AddComponent<MouseLook>();
		look.sensetivity = 100;
		look.xMinClamp = -40;
		look.xMaxClamp = 70;
		look.yMinClamp = -60;
		look.yMaxClamp = 60;
		look.pickMinDistance = 2;
		// Bit 8 (256) matches the layer 8 given to each throwable, since Raycast keeps a collider
		// only when mask & (1 << layer) is non-zero.
		look.throwableLayer = 1 << 8;
		look.pickObject = Place("PickPoint", "Untagged", 0, 1.1f, 0.4f);
		look.pickFollowSpeed = 10;
		look.minFaceDownAngle = 45;

		var teacher = Place("Teacher", "Teacher", 0, 1, 5, new Vector3(0.6f, 2, 0.6f));
		teacher.AddComponent<AudioSource>();
		var rules = teacher.AddComponent<Teacher>();
		rules.target = Place("Blackboard", "Untagged", 0, 1.5f, 7).transform;
		rules.rotSpeed = 5;
		rules.trueLookTime = 1;
		rules.backLookTime = 3;
		rules.clips = new[] { Clip("ouch"), Clip("hey") };

		AddStudent("Anna", -1.5f, new[] { "Is it break yet?", "Look!" }, new[] { "Ow! Miss!" });
		AddStudent("Beth", 1.5f, new[] { "So boring...", "Shh!" }, new[] { "Hey! Miss!" });

		// The desk's box spans y 0 to 0.75. A throwable at 0.81 with a 0.1 box has its bottom at
		// 0.76, so it starts free and stops once a step would overlap the desk.
		Place("Desk", "Finish", 0, 0.375f, 0.6f, new Vector3(1.2f, 0.75f, 0.6f));
		AddThrowable("Paper ball", 0, 10, 5);
		AddThrowable("Eraser", -0.4f, 20, 10);
		Place("Floor", "Finish", 0, -0.5f, 3, new Vector3(20, 1, 20));
		// The slab covers y 0 to 0.2, so a 0.1 box overlaps it once its centre drops below 0.25.
		// That sends OnTriggerEnter to both sides without stopping the fall, which the floor
		// topping at 0 does.
		Place("GroundTrigger", "Untagged", 0, 0.1f, 3, new Vector3(20, 0.2f, 20), true).AddComponent<GroundTrigger>();
		Place("ClockHand", "Untagged", 0, 2.5f, 7).AddComponent<Rotation>().speed = 30;
	}

	static void AddStudent(string name, float x, string[] messages, string[] dangerMessages)
	{
		var body = Place(name, "Girl", x, 0.7f, 2.5f, new Vector3(0.6f, 1.4f, 0.6f));
		body.AddComponent<Animator>();
		var student = body.AddComponent<Student>();
		student.baloon = Panel(name + "'s balloon", false);
		student.text = student.baloon.AddComponent<TextMesh>();
		student.messages = messages;
		student.dangerMessages = dangerMessages;
		student.minTime = 3;
		student.maxTime = 8;
	}

	static void AddThrowable(string name, float x, int scores, int anger)
	{
		var body = Place(name, "Throwable", x, 0.81f, 0.7f, new Vector3(0.1f, 0.1f, 0.1f));
		body.layer = 8;
		// The stub's AddForce divides by mass, so a mass of 0.25 gives four times the velocity
		// change of a unit mass.
		body.AddComponent<Rigidbody>().mass = 0.25f;
		body.AddComponent<AudioSource>();
		var throwable = body.AddComponent<Throwable>();
		throwable.collideScores = scores;
		throwable.angerAmount = anger;
		throwable.collideClip = Clip("thud");
	}
}

public static class Program
{
	/// <summary>
	/// One frame runs before the first description so every behaviour's Start has been sent. The
	/// loop ends when the game quits or input runs out.
	/// </summary>
	static void Main()
	{
		Scenes.Start();
		Host.Frame();
		Console.WriteLine(Describe());
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped so extra spaces don't shift the words; a blank line leaves
			// none and falls through to the help text.
			var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var title = Object.FindObjectOfType<TitleScreenManager>();
			// The word must match a public method name exactly, case included. The DeclaringType
			// check below rejects inherited ones such as StartCoroutine or ToString.
			var press = w.Length == 2 && w[0] == "press" && title != null ? typeof(TitleScreenManager).GetMethod(w[1]) : null;
			// Every command but wait runs one frame, so input set here is read by one round of
			// Update before Host.Frame clears it.
			int frames = 1;
			float x = 0, y = 0;
			if (press?.DeclaringType == typeof(TitleScreenManager))
				press.Invoke(title, null);
			else if (w.Length == 2 && w[0] == "key" && Enum.TryParse(w[1], out KeyCode key))
				Input.key = key;
			else if (w.Length == 3 && w[0] == "mouse" && float.TryParse(w[1], out x) && float.TryParse(w[2], out y))
				(Input.mouseX, Input.mouseY) = (x, y);
			else if (w.Length == 1 && w[0] == "click")
				Input.click = true;
			else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], out x) && x >= 0)
				frames = (int)MathF.Round(x / 0.02f);
			else
			{
				// Unknown input prints the commands and skips both the frames and the description.
				Console.WriteLine("Commands: press Play|tutorial|Credits|Back|Quit, key Escape|R, mouse DX DY, click, wait SECONDS");
				continue;
			}
			for (int i = 0; i < frames && !Application.quit; i++)
				Host.Frame();
			if (!Application.quit)
				Console.WriteLine(Describe());
		}
	}

	static string Describe()
	{
		var title = Object.FindObjectOfType<TitleScreenManager>();
		if (title != null)
			return "Title: " + string.Join(", ", new[] { title.mainUI, title.creditsUI, title.loadUI, title.tutorialUI }.Where(p => p.activeSelf).Select(p => p.name));
		var manager = Object.FindObjectOfType<GameManager>();
		// The game-over text's blank line is collapsed to keep the output on one line, so "Game
		// Over!\n\nYour Scores: 10" prints as "Game Over! Your Scores: 10".
		var line = (manager.gameOver ? manager.gameOverText.text.Replace("\n\n", " ") : manager.scoresText.text)
			+ $" | anger {manager.currentAnger}, bar {manager.angerSlider.fillAmount:F2} | music: {(manager.source.isPlaying ? manager.source.clip.name : "none")}";
		if (manager.dangerUI.activeSelf)
			line += " | DANGER";
		if (Object.FindObjectOfType<Teacher>().isLooking)
			line += " | the teacher is looking";
		foreach (var student in Object.FindObjectsOfType<Student>())
			if (student.baloon.activeSelf)
				line += $" | {student.name}: \"{student.text.text}\"";
		foreach (var throwable in Object.FindObjectsOfType<Throwable>())
			line += $" | {throwable.name} {throwable.transform.position}";
		return line;
	}
}
