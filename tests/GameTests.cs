/*
 * Plays the game through scripted commands and checks the board text, the loaded scene, saved
 * preferences and printed sound lines after each step. Every test begins with Start, which
 * captures console output, registers the map text, opens a temporary preferences file, clears
 * pause and starts the engine, then runs its first commands. Run feeds later commands, Board reads
 * the grid and Hold sends raw touches frame by frame. Parallel runs are switched off because Game,
 * Engine, GameState and PlayerPrefs are reached through static members that every test shares.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each part of the game played through, then the rules the parts rest on; scenes come from the example's builder.</summary>
public class GameTests
{
	/// <summary>
	/// Level2 follows Level1 so that finishing Level1 has a next scene to load.
	/// </summary>
	const string LevelEnd = "Level1\n#########\n#._E....#\n#.BB_.._#\n#.P...M.#\n#########\n\nLevel2\n#P#\n";
	/// <summary>
	/// Sound checks search this text with Contains, so it keeps every line written since the test
	/// began, across both Start calls in OptionsSaveAndApplyTheVolumes.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own preferences file.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	void Start(string maps, params string[] commands)
	{
		Console.SetOut(output);
		Game.Register(maps);
		PlayerPrefs.Open(prefs);
		// Pause is static state, so it is cleared here; otherwise a test that paused would block
		// swipes in the next one.
		GameState.UnPause();
		Engine.Start();
		Game.Settle();
		Run(commands);
	}

	static void Run(params string[] commands) => Array.ForEach(commands, Game.Run);

	/// <summary>
	/// The grid starts on the third report line; after ASwipeMovesTheKineticOneCell this gives
	/// "#####\n#.P.#\n#####".
	/// </summary>
	static string Board() => string.Join("\n", Game.Report().Split('\n').Skip(2));

	static string Scene => Application.loadedLevelName;

	/// <summary>
	/// First throws when no object has the name, so a missing object fails the test here.
	/// </summary>
	static GameObject Named(string name) => Engine.objects.First(o => o.name == name);

	/// <summary>
	/// The same touch is sent once per frame, frames times, through Game.Frame.
	/// </summary>
	static void Hold(float x, float y, TouchPhase phase, int frames = 1)
	{
		for (int i = 0; i < frames; i++)
		{
			Game.Frame(new Touch { position = new Vector2(x, y), phase = phase });
		}
	}

	[Fact]
	public void IntroLoadsTheMenuAndATapReturnsToIt()
	{
		// After 0.4 seconds the intro scene is showing; after 0.6 seconds in all, the menu has
		// loaded.
		Start("", "wait 0.4");
		Assert.Equal("TeldafenBelrarel", Scene);
		Run("wait 0.2");
		Assert.Equal("MainMenu", Scene);
		Run("load About", "tap");
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void ASwipeMovesTheKineticOneCell()
	{
		Start("Level1\n#####\n#P..#\n#####", "load Level1", "swipe right");
		Assert.Equal("#####\n#.P.#\n#####", Board());
	}

	[Fact]
	public void TheKineticAndAMimicPushOneCrystalAndAWallOrCrystalBehindStopsIt()
	{
		// Down is blocked by the wall under the lower crystal. The first right pushes both
		// crystals one cell. On the second, the kinetic's crystal meets the other one, the kinetic
		// stays, and so the mimic stays too.
		Start("Level1\n########\n#PB.B..#\n#B.....#\n##MB...#\n########", "load Level1", "swipe down", "swipe right", "swipe right");
		Assert.Equal("########\n#.PBB..#\n#B.....#\n##.MB..#\n########", Board());
	}

	[Fact]
	public void AFrostSlidesUntilItHitsAndStaysWithNothingToHit()
	{
		// The frost slides from column 2 until it stops beside the crystal in column 5.
		Start("Level1\n#.I....\n#PI..B#\n#######", "load Level1", "swipe right");
		Assert.Equal("#.I....\n#.P.IB#\n#######", Board());
		// Row 0 has no wall on the right, so the pushed frost and the kinetic both stay put.
		Run("swipe left", "swipe up", "swipe right");
		Assert.Equal("#PI....\n#...IB#\n#######", Board());
	}

	[Fact]
	public void MimicsCopyOnlyTheMovesTheKineticMakes()
	{
		// Up is blocked for the kinetic, so the mimic does not go up although its cell above is
		// free; on down the mimic meets the wall.
		Start("Level1\n#####\n#P..#\n#...#\n#M..#\n#####", "load Level1", "swipe right", "swipe up", "swipe down");
		Assert.Equal("#####\n#...#\n#.P.#\n#.M.#\n#####", Board());
	}

	[Fact]
	public void FallingOffTheBoardPlaysTheSoundAndReloadsTheLevel()
	{
		// The second swipe steps onto the gap; the kinetic disappears at once and the level is
		// back after one second.
		Start("Level1\n####\n#P. \n####", "load Level1", "swipe right", "swipe right");
		Assert.Contains("sound falling at volume 1", output.ToString());
		Assert.Equal("####\n#..\n####", Board());
		Run("wait 1");
		Assert.Equal("####\n#P.\n####", Board());
	}

	[Fact]
	public void ACollapseTileGoesOnceTheKineticLeavesIt()
	{
		Start("Level1\n#####\n#PC.#\n#####", "load Level1", "swipe right");
		Assert.Equal("#####\n#.P.#\n#####", Board());
		Run("swipe right");
		Assert.Equal("#####\n#. P#\n#####", Board());
		Assert.DoesNotContain(Engine.objects, o => o.name == "C");
	}

	[Fact]
	public void CrystalsOnTargetsGoDownAndTheKineticInTheBeamEndsTheLevel()
	{
		// Each swipe puts a crystal on a target; the report then shows both crystals as gone.
		Start(LevelEnd, "load Level1", "swipe up", "swipe right");
		Assert.True(GameObjectsManager.boxesAreDown);
		Assert.Equal("#########\n#._E....#\n#..P_.._#\n#.......#\n#########", Board());
		float mimic = Named("M").transform.position.x;
		// The mimic's x stays the same through these three swipes, and the last one takes the
		// kinetic onto E.
		Run("swipe left", "swipe right", "swipe up");
		Assert.Equal(mimic, Named("M").transform.position.x);
		Assert.Contains("sound levelComplete", output.ToString());
		// The next scene loads between 1.5 and 2.1 seconds after the end.
		Run("wait 1.5");
		Assert.Equal("Level1", Scene);
		Run("wait 0.6");
		Assert.Equal("Level2", Scene);
		Assert.Equal(2, PlayerPrefs.GetInt("levelsUnlocked"));
	}

	[Fact]
	public void GameStateChoosesLevelsReloadsErasesAndPauses()
	{
		// After the last listed level, "next" leads to Ending, and so does a number past the list.
		Start("Level1\n####\n#P.#\n####\n\nLevel45\n#P#", "play 45", "next");
		Assert.Equal("Ending", Scene);
		Run("play 50");
		Assert.Equal("Ending", Scene);
		Run("play 1", "pause", "swipe right");
		Assert.Equal("####\n#P.#\n####", Board());
		Run("unpause", "swipe right");
		Assert.Equal("####\n#.P#\n####", Board());
		Run("reload");
		Assert.Equal("####\n#P.#\n####", Board());
		Run("erase");
		Assert.Equal(1, PlayerPrefs.GetInt("levelsUnlocked"));
		Run("play 1", "next");
		Assert.Equal(2, PlayerPrefs.GetInt("levelsUnlocked"));
	}

	[Fact]
	public void OptionsSaveAndApplyTheVolumes()
	{
		Start("Level1\n###\n#P \n###", "wait 1", "load Options", "sfx 0", "music 0.3", "load Level1", "swipe right");
		// The newline stops a volume such as 0.3 from matching.
		Assert.Contains("sound falling at volume 0\n", output.ToString());
		PlayerPrefs.Save();
		// A second Start reopens the same saved file, so the music volume chosen before is applied
		// at startup.
		Start("", "wait 1");
		Assert.Contains("sound song at volume 0.3", output.ToString());
		Assert.Equal(0, AudioScript.audioScript.fallingSource.volume);
	}

	[Fact]
	public void ABackgroundIsChosenUnlessSwitchedOff()
	{
		Start("", "load MainMenu");
		// Only one child background is active; the parent "Backgrounds" is left out of the count.
		Assert.Single(Engine.objects, o => o.name.StartsWith("Background") && o.activeSelf && o.name != "Backgrounds");
		Run("load Options", "backgrounds off", "load MainMenu");
		Assert.DoesNotContain(Engine.objects, o => o.name.StartsWith("Background") && o.activeSelf && o.name != "Backgrounds");
	}

	[Fact]
	public void TheInGameCanvasIsMadeOnLevelsOnly()
	{
		Start("Level1\n#P#", "load Level1");
		Assert.Contains(Engine.objects, o => o.name == "InGameCanvas(Clone)");
		Run("load MainMenu");
		Assert.DoesNotContain(Engine.objects, o => o.name == "InGameCanvas(Clone)");
	}

	[Fact]
	public void TheTutorialPassesItsPartsIntoLevel1()
	{
		Start("Tutorial player\n#####\n#.P.#\n#####\n\nLevel1\n#P#", "load Tutorial", "swipe up", "swipe up", "swipe up", "wait 1");
		Assert.DoesNotContain("sound cameraMessage", output.ToString());
		// Three swipes up do not trigger the camera message, but six alternating sideways swipes
		// do.
		Run("swipe right", "swipe left", "swipe right", "swipe left", "swipe right", "swipe left", "wait 1");
		Assert.Contains("sound cameraMessage", output.ToString());
		Run("camera up", "camera down", "camera up", "wait 2.5");
		Assert.Equal("Tutorial", Scene);
		Run("camera down", "wait 2.5");
		Assert.Equal("Level1", Scene);
	}

	[Fact]
	public void ACrystalPartStopsTheMusicThenRestoresItAndLetsTheLevelEnd()
	{
		// Reaching E first stops the song; only about a second later does it play again, along
		// with levelComplete.
		Start("Level1 statics\n######\n#P.E.#\n######", "wait 1", "load Level1", "swipe right", "swipe right");
		Assert.DoesNotContain("levelComplete", output.ToString());
		Assert.False(AudioScript.audioScript.songSource.isPlaying);
		Run("wait 1");
		Assert.True(AudioScript.audioScript.songSource.isPlaying);
		Assert.Contains("sound levelComplete", output.ToString());
	}

	[Fact]
	public void ALeftHalfDragTurnsTheCameraAndAddsUpTheDegrees()
	{
		Start("Level1\n#P#", "load Level1", "camera up");
		CameraMovement camera = UnityEngine.Object.FindObjectOfType<CameraMovement>();
		Assert.Equal((90f, 40f), (camera.transform.rotation.eulerAngles.x, camera.totalRotationAmount));
		Run("camera down");
		// The total counts turned degrees without sign: 40, then 80 more going from 90 to 10,
		// makes 120.
		Assert.Equal((10f, 120f), (camera.transform.rotation.eulerAngles.x, camera.totalRotationAmount));
	}

	[Fact]
	public void TheMenuAnimatesAndKeepsTheFirstColorPalette()
	{
		Start("", "load MainMenu");
		Vector3 title = Named("Title").transform.position;
		float crystal = Named("Crystal").transform.rotation.eulerAngles.z;
		Run("wait 0.1");
		Assert.NotEqual(title.y, Named("Title").transform.position.y);
		Assert.NotEqual(crystal, Named("Crystal").transform.rotation.eulerAngles.z);
		ColorPalette first = ColorPalette.colorPalette;
		// A second ColorPalette does not replace the static first one.
		new GameObject("Second").AddComponent<ColorPalette>();
		Assert.Same(first, ColorPalette.colorPalette);
		Assert.Equal(4, first.colors.Length);
	}

	[Fact]
	public void SwipeRulesThresholdAndTurningAway()
	{
		Start("Level1\n######\n#.P..#\n######", "load Level1");
		Hold(960, 360, TouchPhase.Began);
		// A 5-pixel drag (3 across, 4 up) held for 20 frames moves nothing.
		Hold(963, 364, TouchPhase.Moved, 20);
		Hold(963, 364, TouchPhase.Ended);
		Assert.Equal("######\n#.P..#\n######", Board());
		Hold(960, 360, TouchPhase.Began);
		// The 20-pixel move to the right sets the move; going back left of the start afterwards
		// does not cancel or reverse it.
		Hold(980, 360, TouchPhase.Moved);
		Hold(950, 360, TouchPhase.Moved, 30);
		Hold(950, 360, TouchPhase.Ended);
		Game.Settle();
		Assert.Equal("######\n#..P.#\n######", Board());
	}

	[Fact]
	public void FrostRoundingStopsNextToAWallAsNextToACrystal()
	{
		Start("Level1\n#######\n#PI...#\n#######", "load Level1", "swipe right");
		// The frost stops beside the wall just as it stops beside a crystal, leaving one free cell
		// between it and the kinetic.
		Assert.Equal("#######\n#.P..I#\n#######", Board());
	}

	[Fact]
	public void UnlockedCountOnlyRisesAndStopsAtTheListsEnd()
	{
		Start("Level1\n#P#\n\nLevel45\n#P#", "play 45", "next", "next");
		// The count goes no higher than one past the last level, and replaying level 1 does not
		// lower it.
		Assert.Equal(46, GameState.levelsUnlocked);
		Run("play 1", "next");
		Assert.Equal(46, GameState.levelsUnlocked);
	}

	[Fact]
	public void OptionsReadMinusOneAsOffAndAnUnsetKeyAsOn()
	{
		Start("");
		Assert.Equal(1, Options.GetFloatUsingKey("unset"));
		// After the read through Options, the stored preference also reads 1.
		Assert.Equal(1, PlayerPrefs.GetFloat("unset"));
		PlayerPrefs.SetFloat("off", -1);
		PlayerPrefs.SetFloat("some", 0.4f);
		Assert.Equal((0f, 0.4f), (Options.GetFloatUsingKey("off"), Options.GetFloatUsingKey("some")));
		PlayerPrefs.SetInt("switch", -1);
		Assert.Equal((true, false), (Options.GetBoolUsingKey("unsetSwitch"), Options.GetBoolUsingKey("switch")));
	}
}
