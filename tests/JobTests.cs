/*
 * Plays whole game flows end to end through the static Play helper. Play replaces the output
 * writer, seeds Random with 7 and starts the host, then feeds it text commands such as wait, tap,
 * slide, key and click, and returns what each batch printed. Tests read the results back through
 * Play.Scene, scene objects found by name, Engine.guiLines and PlayerPrefs. Every test calls
 * Play.Start first because engine state is static and shared, and Play's assembly attribute turns
 * off parallel runs so no two tests overlap.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the host's commands.</summary>
public class JobTests
{
	[Fact]
	public void StartFadesFromTitleToMainMenuWithMusicAtHalfVolume()
	{
		Play.Start();
		Assert.Equal("Title", Play.Scene);
		// One second covers the fade; the printed text is kept so the music line can be checked
		// after the scene has changed.
		string shown = Play.Run("wait 1");
		Assert.Contains("[music] Music at volume 0.50", shown);
		Assert.Equal("MainMenu", Play.Scene);
	}

	[Fact]
	public void LevelPickerSlidesCrossFadesAndStopsAtTheEnds()
	{
		Play.Start();
		Play.Run("wait 1");
		// A 0.2 s wait catches the slide midway: both textures sit between their end scales of 6
		// and 8 on x, so they are animating rather than snapped.
		Assert.Contains("MenuOK", Play.Run("tap Next_Level_Button", "wait 0.2"));
		Transform current = GameObject.Find("CurrentLevelTexture").transform, old = GameObject.Find("OldLevelTexture").transform;
		Assert.InRange(current.localScale.x, 6.1f, 7.9f);
		Assert.InRange(old.localScale.x, 6.1f, 7.9f);
		// At 0.6 s the slide has ended: the new texture is at full scale and centred at x 0, the
		// old one is at its small scale, and level 2 shows its LevelBlocked overlay.
		Play.Run("wait 0.4");
		Assert.Equal(new Vector3(8, 6, 1), current.localScale);
		Assert.Equal(new Vector3(6, 4.5f, 1), old.localScale);
		Assert.Equal(0, current.position.x, 3);
		Assert.Equal("Level 2", GameObject.Find("Level_Name").GetComponent<SpriteText>().Text);
		Assert.True(current.Find("LevelBlocked").renderer.enabled);
		// The picker stops at level 2, so another Next tap plays the cancel sound and leaves the
		// name unchanged.
		Assert.Contains("MenuCancel", Play.Run("tap Next_Level_Button"));
		Assert.Equal("Level 2", GameObject.Find("Level_Name").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void ArcadeStartsOnlyAnUnlockedLevel()
	{
		Play.Start();
		// Level 2 is still locked, so Arcade plays the cancel sound and the scene stays MainMenu.
		// Stepping back to level 1 lets the same button load Level001.
		Assert.Contains("MenuCancel", Play.Run("wait 1", "tap Next_Level_Button", "tap Arcade_Button", "wait 1"));
		Assert.Equal("MainMenu", Play.Scene);
		Play.Run("tap Previous_Level_Button", "tap Arcade_Button", "wait 1");
		Assert.Equal("Level001", Play.Scene);
	}

	[Fact]
	public void SurvivalAndPuzzleButtonsStartTheirModes()
	{
		Play.Start();
		Play.Run("wait 1", "tap Survival_Button", "wait 1");
		Assert.Equal("SurvivalMode", Play.Scene);
		// Restarting the host means the Puzzle button is tried from a fresh main menu rather than
		// from SurvivalMode.
		Play.Start();
		Play.Run("wait 1", "tap Puzzle_Button", "wait 1");
		Assert.Equal("PuzzleMode", Play.Scene);
	}

	[Fact]
	public void VolumesAreSetSavedAndLoadedAtTheNextStart()
	{
		// GetTempFileName creates the file, so it is deleted at once. The first start then has no
		// saved preferences, and the second start reads what the first one wrote.
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		Play.Start(prefs);
		// A music volume of 0 stops the music; raising it to 0.8 plays it again and logs the new
		// volume.
		Play.Run("wait 1", "slide Music_Slider 0");
		Assert.False(Play.Find<AudioManager>().IsPlayingMusic());
		Assert.Contains("[music] Music at volume 0.80", Play.Run("slide Music_Slider 0.8"));
		// With the sound volume at 0, the Next tap prints no sound line at all.
		Assert.DoesNotContain("[sound]", Play.Run("slide Sound_Slider 0", "tap Next_Level_Button"));

		// A second start on the same prefs file restores both settings: music at 0.80 and the
		// sound slider at 0.
		Play.Start(prefs);
		Assert.Contains("[music] Music at volume 0.80", Play.Run("wait 1"));
		Assert.Equal(0, GameObject.Find("Sound_Slider").GetComponent<UISlider>().Value);
		File.Delete(prefs);
	}

	[Fact]
	public void ColourButtonsPickTheBulletAndATapShootsIt()
	{
		Play.Start();
		Play.StartLevel(1);
		Assert.Contains("[sound] ChangeBullet", Play.Run("tap Blue_Bullet"));
		Assert.Equal(EColor.Blue, Play.Find<CPlayer>().GetColor());
		// The tap fires a bullet in the picked colour. Half a second later it is below y -15, and
		// after another second it is destroyed, which Unity's == reports as null.
		Assert.Contains("[sound] Shoot", Play.Run("tap 512 100"));
		CBullet bullet = Play.Find<CBullet>();
		Assert.Equal(Color.blue, bullet.renderer.sharedMaterial.color);
		Play.Run("wait 0.5");
		Assert.True(bullet.transform.position.y < -15);
		Play.Run("wait 1");
		Assert.True(bullet == null);
	}

	[Fact]
	public void OwnColourKillsAChainAnotherColourRepaints()
	{
		Play.Start();
		Play.StartLevel(1);
		// Six seconds in, Level001's five saucers are out. Sorted by x, index 0 is the blue tail
		// and index 4 the red lead.
		Play.Run("wait 6");
		CEnemy[] saucers = Play.Saucers();
		CEnemy blueTail = saucers[0], redLead = saucers[4];
		// A bullet of another colour repaints the saucer instead of killing it, so the tail turns
		// red.
		Assert.Contains("UFOChangeColor", Play.Shoot(blueTail, "Red"));
		Assert.Equal(EColor.Red, blueTail.GetColor());
		// The red bullet kills the lead together with its red chain: three kills score 45, and two
		// saucers remain.
		Assert.Contains("UFODying", Play.Shoot(redLead));
		Assert.Equal(45, Play.Score);
		Assert.Equal(2, Play.Saucers().Length);
	}

	[Fact]
	public void ClearingALevelUnlocksAndLoadsTheNext()
	{
		Play.Start();
		Play.StartLevel(1);
		Play.Run("wait 6");
		// Red clears the red run, then Blue clears what is left at index 0. With no saucer alive
		// the level is won, Level002 loads, and the unlocked count rises to 2.
		Play.Shoot(Play.Saucers()[4], "Red");
		Play.Shoot(Play.Saucers()[0], "Blue");
		Play.Run("wait 3");
		Assert.Equal("Level002", Play.Scene);
		Assert.Equal(2, PlayerPrefs.GetInt("availableLevels"));
	}

	[Fact]
	public void ASaucerAtThePathsEndLosesTheGameOnce()
	{
		Play.Start();
		Play.StartLevel(1);
		// Twenty seconds without shooting lets a saucer reach its path's end. The output must hold
		// exactly one GameOver scene line, so later saucers do not trigger the loss again.
		string shown = Play.Run("wait 20");
		Assert.Equal("GameOver", Play.Scene);
		Assert.Single(shown.Split('\n'), l => l.Contains("[scene] GameOver"));
	}

	[Fact]
	public void ScoreboardFadesInCountsUpAndIsHiddenInMenus()
	{
		Play.Start();
		Play.Run("wait 1");
		// No Score line is drawn in the menu. At 0.7 s into the level the first line still has
		// alpha 0; six seconds later, plain score and highscore lines are drawn.
		Assert.DoesNotContain(Engine.guiLines, l => l.StartsWith("Score"));
		Play.Run("tap Arcade_Button", "wait 0.7");
		Assert.Equal("Score: 0  RGBA(1.000, 1.000, 1.000, 0.000)", Engine.guiLines[0]);
		Play.Run("wait 6");
		Assert.Equal(new[] { "Score: 0", "Highscore: 0" }, Engine.guiLines);
		Play.Shoot(Play.Saucers()[4], "Red");
		Assert.Equal("Score: 45", Engine.guiLines[0]);
	}

	[Fact]
	public void PauseFreezesShowsThePanelAndLeadsToTheMenu()
	{
		Play.Start();
		Play.StartLevel(1);
		Play.Run("wait 2");
		// The pause panel sits at positive local z when shown and negative z when hidden. A saucer
		// that stays put through 1 s shows time is stopped, and leaving for the menu must leave
		// Time.timeScale at 1.
		Transform panel = GameObject.Find("Pause_Panel").transform;
		Vector3 saucer = Play.Saucers()[0].transform.position;
		Play.Run("tap Pause_Button", "wait 1");
		Assert.True(panel.localPosition.z > 0);
		Assert.Equal(saucer, Play.Saucers()[0].transform.position);
		Play.Run("tap Resume_Button", "wait 1");
		Assert.True(panel.localPosition.z < 0);
		Assert.NotEqual(saucer, Play.Saucers()[0].transform.position);
		Play.Run("tap Pause_Button", "tap Main_Menu_Button", "wait 1");
		Assert.Equal("MainMenu", Play.Scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SurvivalSendsEndlessGroupsUntilALoss()
	{
		Play.Start();
		// Survival keeps sending groups, so more than three saucers are alive after 10 s. With no
		// shooting, a loss follows within the next 10 s.
		Play.Run("wait 1", "tap Survival_Button", "wait 10");
		Assert.True(Play.Saucers().Length > 3);
		Play.Run("wait 10");
		Assert.Equal("GameOver", Play.Scene);
	}

	[Fact]
	public void PuzzlePlayerShootsTheQueueThatTheHudShows()
	{
		Play.Start();
		Play.Run("wait 1", "tap Puzzle_Button", "wait 1");
		Transform hud = GameObject.Find("HUDPuzzleMode").transform;
		// The HUD's lowest icon names the player's current colour. After a shot the queue moves
		// down by one, and the player's colour becomes the new head.
		string[] queue = Queue(hud);
		Assert.StartsWith(Play.Find<CPlayerPuzzleMode>().GetColor() + "_", queue[0]);
		Play.Run("tap 512 600", "wait 0.5");
		string[] shifted = Queue(hud);
		Assert.Equal(queue.Skip(1), shifted.Take(3));
		Assert.StartsWith(Play.Find<CPlayerPuzzleMode>().GetColor() + "_", shifted[0]);
	}

	static string[] Queue(Transform hud)
	{
		// Orders the HUD's children from lowest to highest y and returns their names, so index 0
		// is the lowest icon.
		return hud.Cast<Transform>().OrderBy(t => t.position.y).Select(t => t.name).ToArray();
	}

	[Fact]
	public void GameOverShowsScoreSavesHighscoreAndLeavesOnAClickAfterThreeSeconds()
	{
		Play.Start();
		Play.StartLevel(1);
		Play.Run("wait 6");
		Play.Shoot(Play.Saucers()[4], "Red");
		// WaitFor runs frames of about 1/30 s until GameOver loads or 15 s have passed.
		Assert.True(Play.WaitFor("GameOver", 15));
		ShowsScoreAndLeavesOnAClickAfterThreeSeconds("HUDGameOver", 45);
	}

	/// <summary>The score after its label, the highscore saved and blinking, saucers passing, and a click after 3 s to the menu.</summary>
	static void ShowsScoreAndLeavesOnAClickAfterThreeSeconds(string hud, int score)
	{
		// The scene is captured so the same checks serve GameOver and EndOfGame, and saucers keep
		// flying only on GameOver. The first click, about 2.1 s in, is ignored; the second, about
		// 4.1 s in, goes to MainMenu.
		string scene = Play.Scene;
		Play.Run("wait 0.1");
		Assert.Equal("Score: " + score, GameObject.Find(hud + "/Score_Text").GetComponent<SpriteText>().Text);
		Assert.Equal(score, PlayerPrefs.GetInt(CGameManager.NORMAL_GAME));
		MeshRenderer blink = GameObject.Find(hud + "/New_Highscore_Text").GetComponent<MeshRenderer>();
		bool before = blink.enabled;
		Play.Run("wait 0.5");
		Assert.NotEqual(before, blink.enabled);
		Play.Run("wait 1.5");
		Assert.Equal(scene == "GameOver", Play.Saucers().Length > 0);
		Play.Run("tap 500 400", "wait 1");
		Assert.Equal(scene, Play.Scene);
		Play.Run("wait 1", "tap 500 400", "wait 1");
		Assert.Equal("MainMenu", Play.Scene);
	}

	[Fact]
	public void EndOfGameShowsScoreSavesHighscoreAndLeavesOnAClickAfterThreeSeconds()
	{
		Play.Start();
		// Each bullet colour is aimed at the first saucer whose colour has that name; clearing
		// both groups ends the game with 40 points.
		Play.StartLevel(2);
		Play.Run("wait 8");
		foreach (string color in new[] { "Green", "Yellow" })
			Play.Shoot(Play.Saucers().First(s => s.GetColor().ToString() == color), color);
		Assert.True(Play.WaitFor("EndOfGame", 3));
		ShowsScoreAndLeavesOnAClickAfterThreeSeconds("HUDEndOfGame/GUI_Panels/Background", 40);
	}

	[Fact]
	public void LogConsoleCollectsMessagesAndOpensThem()
	{
		Play.Start();
		Play.Run("wait 1");
		Debug.Log("hello");
		// BackQuote opens the console, and the clicks expand the UNITY DEBUG entry and its
		// history; Debug.Log lands there with an event count.
		Play.Run("key BackQuote", "click UNITY", "click Show History");
		Assert.Equal("== Obvobex Console ==", Engine.guiLines[0]);
		Assert.Contains(Engine.guiLines, l => l.StartsWith("[x] UNITY DEBUG, (non MonoBehaviour) (Events : 1)"));
		Assert.Contains(Engine.guiLines, l => l.Contains("Log : hello"));
		Assert.Contains(Engine.guiLines, l => l == "[x] Show History (messages : 1)");
		Play.Run("click Close");
		Assert.Empty(Engine.guiLines);

		// A component that throws on every Update shows its exception in red under UNITY DEBUG.
		// Disabling the runtime component then empties the entry table.
		new GameObject("Thrower").AddComponent<Thrower>();
		Play.Run("wait 0.1");
		Obvobex.Message thrown = Obvobex.Console.entries["UNITY DEBUG"].GetMessageHolder()["Exception : InvalidOperationException: boom"];
		Assert.Equal(Color.red, thrown.color);
		Play.Find<ObvobexConsoleRuntime>().enabled = false;
		Assert.Empty(Obvobex.Console.entries);
	}

	class Thrower : MonoBehaviour
	{
		void Update() { throw new System.InvalidOperationException("boom"); }
	}

	[Fact]
	public void BoneGizmosDrawSpheresAndLinesAndTheSelectedBone()
	{
		Play.Start();
		string drawn = Play.Run("gizmos");
		// With nothing selected, the gizmo pass draws four spheres and three lines. Selecting
		// Bip01 Spine draws a yellow line from (0, 1.3, 0) to (0, 1, 0).
		Assert.Equal(4, drawn.Split('\n').Count(l => l.StartsWith("sphere")));
		Assert.Equal(3, drawn.Split('\n').Count(l => l.StartsWith("line")));
		string selected = Play.Run("gizmos Bip01 Spine");
		Assert.Contains("line (0.00, 1.30, 0.00) (0.00, 1.00, 0.00) " + Color.yellow, selected);
	}
}
