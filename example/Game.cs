/*
 * The host's part, which the engine and its scenes do in the game: registers the scenes, builds
 * each level from a text map, turns typed commands into touches, waits and button presses, runs
 * frames and prints what the scene holds. Usage: Game MAPFILE [PREFSFILE], commands on stdin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Each frame advances Time by this much, so "wait 2" runs 120 frames and Settle's 600-frame
	/// cap is ten seconds of game time.
	/// </summary>
	const float frameTime = 1 / 60f;
	/// <summary>
	/// Screen points in pixels. With the 1280-wide screen, CameraMovement only reacts left of x
	/// 640, so leftHalf drives the camera and rightHalf stays out of its way.
	/// </summary>
	static readonly Vector2 rightHalf = new Vector2(960, 360), leftHalf = new Vector2(320, 360);

	public static void Main(string[] args)
	{
		// The scenes must be registered before Engine.Start, which builds scene 0. A missing
		// MAPFILE argument throws here.
		Register(File.ReadAllText(args[0]));
		// Opened before the first scene is built, so any read of PlayerPrefs during its build or
		// frames sees the file's values.
		PlayerPrefs.Open(args.Length > 1 ? args[1] : "prefs.txt");
		Engine.Start();
		// Scripts get Start only inside a frame, so the first report waits for frames until
		// nothing moves.
		Settle();
		Console.WriteLine(Report());
		string command;
		while ((command = Console.ReadLine()) != null)
		{
			// Echoes the command so each report in the output follows the command that led to it.
			Console.WriteLine("> " + command);
			Run(command);
			Console.WriteLine(Report());
		}
		// the engine writes the settings when the game quits
		PlayerPrefs.Save();
	}

	/// <summary>The scenes in build order: the fixed ones, then one for each map in the text.</summary>
	public static void Register(string maps)
	{
		// The index in this list is the build order used by LoadLevel(int) and loadedLevelName,
		// and index 0 is the scene Engine.Start builds.
		Engine.scenes.Clear();
		Engine.scenes.Add(("TeldafenBelrarel", IntroScene));
		Engine.scenes.Add(("MainMenu", MainMenuScene));
		Engine.scenes.Add(("Options", OptionsScene));
		Engine.scenes.Add(("About", () => new GameObject("TapScreenForMenu").AddComponent<TapScreenForMenu>()));
		Engine.scenes.Add(("Ending", () => new GameObject("TapScreenForMenu").AddComponent<TapScreenForMenu>()));
		// Maps are separated by a blank line, and \r is stripped first so CRLF files split the
		// same way. A block titled "Level3 Swipe" becomes a scene named Level3 with tutorial part
		// Swipe.
		foreach (string block in maps.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries))
		{
			// Three or more newlines in a row leave leading newlines on the next block, and
			// trimming them keeps lines[0] the title.
			string[] lines = block.Trim('\n').Split('\n');
			string[] title = lines[0].Split(' ');
			// The lambda captures the rows, so each load or reload builds the level anew. No
			// second title word means no Tutorial.
			Engine.scenes.Add((title[0], () => Map(lines.Skip(1).ToArray(), title.Length > 1 ? title[1] : null)));
		}
	}

	static void IntroScene()
	{
		new GameObject("IntroScreen").AddComponent<IntroScreen>();
		// Per AudioScript, this object is kept across scene loads, and a later intro load makes a
		// copy whose AudioScript destroys it in Awake.
		GameObject kept = new GameObject("GameState");
		AudioScript audio = kept.AddComponent<AudioScript>();
		audio.fallingSource = Source(kept, "falling", 1);
		audio.slideSource = Source(kept, "slide", 1);
		// With loop set, isPlaying stays true once played, so the 120-second clip length never
		// ends it.
		audio.songSource = Source(kept, "song", 120);
		audio.songSource.loop = true;
		audio.levelCompleteClip = new AudioClip("levelComplete", 2);
		kept.AddComponent<GameState>();
		// As an asset it stays out of Engine.objects, so finds, reports and scene loads never see
		// it.
		GameObject canvas = new GameObject("InGameCanvas", true);
		canvas.AddComponent<Canvas>();
		kept.AddComponent<InGameUI>().inGameCanvas = canvas;
	}

	/// <summary>A source with a blank placeholder clip of the given length.</summary>
	static AudioSource Source(GameObject owner, string clip, float length)
	{
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip, length);
		return source;
	}

	static void MainMenuScene()
	{
		Backgrounds();
		GameObject title = new GameObject("Title");
		title.transform.position = new Vector3(0, 5, 0);
		title.AddComponent<Hover>();
		new GameObject("Crystal").AddComponent<ConstantRotation>().rotateSpeed = 30;
		new GameObject("ColorPalette").AddComponent<ColorPalette>().colors = new[] { new Color(0, 0.5f, 0.5f), new Color(1, 0, 0), new Color(0.6f, 0.8f, 1), new Color(1, 1, 0) };
	}

	static void Backgrounds()
	{
		GameObject holder = new GameObject("Backgrounds");
		holder.AddComponent<ChooseBackground>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject background = new GameObject("Background" + i);
			background.transform.parent = holder.transform;
			// All three start inactive, so Report lists only the holder until a script activates
			// one.
			background.SetActive(false);
		}
	}

	static void OptionsScene()
	{
		Options options = new GameObject("Options").AddComponent<Options>();
		options.soundFXSlider = new GameObject("SoundFXSlider").AddComponent<UnityEngine.UI.Slider>();
		options.musicSlider = new GameObject("MusicSlider").AddComponent<UnityEngine.UI.Slider>();
		options.backgroundToggle = new GameObject("BackgroundToggle").AddComponent<UnityEngine.UI.Toggle>();
	}

	/// <summary>
	/// Rows of letters, the top row farthest up the board (z): # wall, . floor, space no floor,
	/// P player, B Static, I Frost, M Mimic, _ target, E exit, C collapse tile.
	/// </summary>
	static void Map(string[] rows, string part)
	{
		new GameObject("GameObjectsManager").AddComponent<GameObjectsManager>();
		GameObject camera = new GameObject("Camera");
		// Integer division picks the middle cell. A 7-wide, 5-row map gives (3, 0, 2), which is
		// consistent with Cell's z of 0 for the bottom row.
		Vector3 center = new Vector3(rows.Max(row => row.Length) / 2, 0, rows.Length / 2);
		camera.transform.rotation = Quaternion.Euler(50, 0, 0);
		// The camera is placed 10 units back along its view. At pitch 50, forward is (0, -0.77,
		// 0.64), so the camera sits at center + (0, 7.7, -6.4). CameraMovement.Start recomputes
		// its pivot with the same distance of 10, which lands back on center.
		camera.transform.position = center - camera.transform.rotation * Vector3.forward * 10;
		camera.AddComponent<CameraMovement>();
		Backgrounds();
		for (int r = 0; r < rows.Length; r++)
		{
			for (int x = 0; x < rows[r].Length; x++)
			{
				// Flips rows so the top row gets the largest z. With 3 rows, row 0 gets z 2.
				Cell(rows[r][x], x, rows.Length - 1 - r);
			}
		}
		if (part != null)
		{
			GameObject holder = new GameObject("Tutorial");
			Tutorial tutorial = holder.AddComponent<Tutorial>();
			tutorial.tutorialPart = Enum.Parse<Tutorial.TutorialPart>(part);
			// Every public AudioSource field of Tutorial gets a one-second placeholder clip named
			// after the field.
			foreach (FieldInfo field in typeof(Tutorial).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
			{
				field.SetValue(tutorial, Source(holder, field.Name, 1));
			}
			tutorial.subtitleText = holder.AddComponent<UnityEngine.UI.Text>();
			tutorial.subtitleCanvas = holder.AddComponent<Canvas>();
		}
	}

	static void Cell(char letter, int x, int z)
	{
		// A space leaves a hole with no collider. Columns past the end of a short row are holes
		// too.
		if (letter == ' ')
		{
			return;
		}
		if (letter == '#')
		{
			// A wall spans y -0.05 to 0.95, so it blocks the bumpers' rays at height 0.45.
			Block("#", x, z, -0.05f, 0.5f, 1);
			return;
		}
		// A floor tile spans y -1.05 to -0.05, below the rays. Pieces get a "." tile under them,
		// and any other letter gets a tile named by that letter.
		GameObject tile = Block("PBIM".Contains(letter) ? "." : letter.ToString(), x, z, -0.05f, -0.5f, 1);
		if (letter == 'C')
		{
			tile.AddComponent<Collapse>();
		}
		else if (letter == '_')
		{
			tile.AddComponent<DetectBox>();
		}
		else if (letter == 'E')
		{
			tile.AddComponent<DetectExit>();
			// The beam is a child named Beam, so Report lists it with its particle state.
			GameObject beam = new GameObject("Beam");
			beam.transform.parent = tile.transform;
			beam.AddComponent<ParticleSystem>();
		}
		else if ("PBIM".Contains(letter))
		{
			Piece(letter, x, z);
		}
	}

	static GameObject Block(string name, int x, int z, float y, float centerY, float size)
	{
		GameObject block = new GameObject(name);
		block.transform.position = new Vector3(x, y, z);
		BoxCollider collider = block.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, centerY, 0);
		collider.size = Vector3.one * size;
		return block;
	}

	static void Piece(char letter, int x, int z)
	{
		// A piece spans y 0 to 0.9 and x ±0.45. A neighbour one cell away begins 0.55 from its
		// middle, inside the bumpers' 0.75 ray. The ray starts inside this piece's own collider,
		// which Raycast ignores.
		GameObject piece = Block(letter.ToString(), x, z, 0, 0.45f, 0.9f);
		piece.tag = letter == 'P' ? "Player" : letter == 'B' ? "Box" : letter == 'I' ? "IceBox" : "Mimic";
		piece.AddComponent<Rigidbody>();
		Slider slider = piece.AddComponent<Slider>();
		// Bumpers start at the piece's position and, as children, follow it when it slides.
		foreach (Bumper.Side side in Enum.GetValues<Bumper.Side>())
		{
			GameObject bumper = new GameObject("Bumper");
			bumper.transform.parent = piece.transform;
			bumper.transform.position = piece.transform.position;
			bumper.AddComponent<Bumper>().side = side;
		}
		if (letter == 'P')
		{
			// The player has no Box, so it is not counted among the boxes that must reach targets.
			piece.AddComponent<PlayerMovement>().slider = slider;
			return;
		}
		piece.AddComponent<Box>();
		if (letter == 'M')
		{
			piece.AddComponent<Mimic>().slider = slider;
		}
	}

	/// <summary>Runs one typed command and the frames after it until nothing moves.</summary>
	public static void Run(string command)
	{
		string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.FirstOrDefault() ?? "";
		string argument = words.Length > 1 ? words[1] : "";
		Options options = UnityEngine.Object.FindObjectOfType<Options>();
		// Parses with the invariant culture, so "0.5" works whatever the locale. Input that is not
		// a number throws up to Main and ends the run.
		float Number() => float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture);
		switch (verb)
		{
		case "swipe":
			// Any argument other than up, down or left, including none, swipes right.
			Vector2 step = argument == "up" ? new Vector2(0, 20) : argument == "down" ? new Vector2(0, -20) : argument == "left" ? new Vector2(-20, 0) : new Vector2(20, 0);
			Drag(rightHalf, step, 1);
			break;
		case "camera":
			// Eight Moved frames, each with deltaPosition 20, can turn the camera by 10 degrees
			// each at CameraMovement's 0.5 degrees a pixel. From the map's pitch of 50, "up"
			// clamps at 90 after four steps.
			Drag(leftHalf, new Vector2(0, argument == "down" ? -20 : 20), 8);
			break;
		case "tap":
			// A tap takes two frames: one with the finger down, then one with it lifted.
			Frame(new Touch { position = rightHalf, phase = TouchPhase.Began, tapCount = 1 });
			Frame(new Touch { position = rightHalf, phase = TouchPhase.Ended, tapCount = 1 });
			break;
		case "wait":
			// The loop rounds up: "wait 0.01" gives 0.6 and runs one frame. It returns before
			// Settle, so exactly these frames run.
			float frames = Number() * 60;
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
			return;
		case "load":
			// This only sets the next scene. The load happens at the end of the first frame that
			// Settle runs, and an unknown name is only logged.
			Application.LoadLevel(argument);
			break;
		case "play":
			GameState.PlayLevel(int.Parse(argument));
			break;
		case "next":
			GameState.LoadNextLevel();
			break;
		case "reload":
			GameState.ReloadLevel();
			break;
		case "pause":
			GameState.Pause();
			break;
		case "unpause":
			GameState.UnPause();
			break;
		case "erase":
			GameState.EraseProgress();
			break;
		// These guarded cases come first. The unguarded sfx, music and backgrounds cases below
		// catch the same verbs when no Options object is live.
		case "sfx" when options != null:
			// Sets the control, then calls its handler as the UI would.
			options.soundFXSlider.value = Number();
			options.SoundFXSlider(options.soundFXSlider.value);
			break;
		case "music" when options != null:
			options.musicSlider.value = Number();
			options.MusicSlider(options.musicSlider.value);
			break;
		case "backgrounds" when options != null:
			options.backgroundToggle.isOn = argument == "on";
			options.BackgroundsCheckBox(options.backgroundToggle.isOn);
			break;
		case "sfx":
		case "music":
		case "backgrounds":
			Console.WriteLine(verb + " is set on the Options scene: load Options first");
			return;
		default:
			Console.WriteLine("unknown command: " + command);
			return;
		}
		Settle();
	}

	/// <summary>One finger put down at start, moved by step the given number of times, then lifted.</summary>
	static void Drag(Vector2 start, Vector2 step, int steps)
	{
		Touch touch = new Touch { position = start, phase = TouchPhase.Began };
		Frame(touch);
		for (int i = 0; i < steps; i++)
		{
			touch.position += step;
			// fingerId stays 0 in every frame, so CameraMovement keeps one record for the whole
			// drag.
			touch.deltaPosition = step;
			touch.phase = TouchPhase.Moved;
			Frame(touch);
		}
		// CameraMovement frees its touch records on an Ended frame.
		touch.deltaPosition = Vector2.zero;
		touch.phase = TouchPhase.Ended;
		Frame(touch);
	}

	public static void Frame(params Touch[] touches)
	{
		// Touches last only for this frame. Frame() with no touches clears them.
		Input.touches = touches;
		Engine.Frame(frameTime);
	}

	/// <summary>Frames until no collider has moved for five frames (ten seconds at most).</summary>
	public static void Settle()
	{
		string last = "";
		for (int still = 0, frame = 0; still < 5 && frame < 600; frame++)
		{
			Frame();
			// Vector3 prints one decimal, so moves under 0.05 between frames can read as no move.
			string now = string.Join(";", UnityEngine.Object.FindObjectsOfType<BoxCollider>().Select(c => c.transform.position));
			// Needs five equal snapshots in a row. A board still moving after 600 frames stops
			// here anyway.
			still = now == last ? still + 1 : 0;
			last = now;
		}
	}

	/// <summary>The scene, progress and flags, the other objects, and the board from the live pieces.</summary>
	public static string Report()
	{
		List<string> lines = new List<string>
		{
			$"scene {Application.loadedLevelName} | unlocked {GameState.levelsUnlocked} | paused {GameState.paused} | allBoxesInPlace {GameObjectsManager.allBoxesInPlace} | boxesAreDown {GameObjectsManager.boxesAreDown}",
		};
		List<GameObject> live = Engine.objects.Where(o => o.activeSelf).ToList();
		// Single-letter names are board cells drawn in the grid below, so they are left out here
		// along with the Bumpers.
		lines.Add("objects: " + string.Join(", ", live.Where(o => o.name.Length > 1 && o.name != "Bumper").Select(Describe)));
		// Boxes sink to y -1, so sunk boxes drop out of the grid, while floor tiles at -0.05 stay.
		List<GameObject> board = live.Where(o => o.name.Length == 1 && o.transform.position.y > -0.5f).ToList();
		if (board.Count > 0)
		{
			int right = board.Max(o => Mathf.RoundToInt(o.transform.position.x)), top = board.Max(o => Mathf.RoundToInt(o.transform.position.z));
			char[][] grid = Enumerable.Range(0, top + 1).Select(i => new string(' ', right + 1).ToCharArray()).ToArray();
			// Later letters overwrite earlier ones in a cell, so a P on a "." tile prints P. A
			// name missing from the string orders first.
			foreach (GameObject o in board.OrderBy(o => ".C_E#PBIM".IndexOf(o.name)))
			{
				// top - z flips back, so the map's top row prints first, as in the file.
				grid[top - Mathf.RoundToInt(o.transform.position.z)][Mathf.RoundToInt(o.transform.position.x)] = o.name[0];
			}
			lines.AddRange(grid.Select(row => new string(row).TrimEnd()));
		}
		return string.Join("\n", lines);
	}

	static string Describe(GameObject o)
	{
		string text = o.name;
		// Positions at the origin are left out to keep the objects line short.
		if (o.transform.position.x != 0 || o.transform.position.y != 0 || o.transform.position.z != 0)
		{
			text += " at " + o.transform.position;
		}
		Vector3 angles = o.transform.rotation.eulerAngles;
		if (angles.x != 0 || angles.y != 0 || angles.z != 0)
		{
			text += " angles " + angles;
		}
		CameraMovement camera = o.GetComponent<CameraMovement>();
		if (camera != null)
		{
			text += FormattableString.Invariant($" turned {camera.totalRotationAmount:F0}");
		}
		ParticleSystem beam = o.GetComponent<ParticleSystem>();
		if (beam != null)
		{
			text += beam.isPlaying ? " on" : " off";
		}
		return text;
	}
}
