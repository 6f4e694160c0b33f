/*
 * Checks the single rules that the game flows rest on: chain kills and their scores, when a level
 * counts as won, bullets stopping at obstacles, wave timing and speed, saucer path shapes, level
 * loading, saved progress, pause timing, colour buttons, curve fitting, console messages and bone
 * gizmos. Most tests start a level through Play, then place saucers or set manager fields directly
 * instead of aiming taps. Small subclasses set the distance travelled so the jumping and waving
 * height formulas can be sampled at chosen points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>Level001 with its five saucers, cloned up to count.</summary>
	static List<CEnemy> LevelSaucers(int count)
	{
		Play.Start();
		Play.StartLevel(1);
		Play.Run("wait 6");
		// Six seconds in, all five saucers are out; further copies are cloned from the first so
		// that chains longer than five can be built.
		List<CEnemy> saucers = Play.Saucers().ToList();
		while (saucers.Count < count) saucers.Add((CEnemy) Object.Instantiate(saucers[0]));
		return saucers;
	}

	/// <summary>
	/// Every saucer is put at height 10 and depth 40, so only x sets the gaps in a test.
	/// </summary>
	static void Place(CEnemy saucer, EColor color, float x)
	{
		saucer.SetColor(color);
		saucer.transform.position = new Vector3(x, 10, 40);
	}

	/// <summary>
	/// Runs the manager's kill routine as a hit would, with no tap or bullet.
	/// </summary>
	static void Kill(CEnemy saucer)
	{
		CEnemyManager manager = Play.Find<CEnemyManager>();
		manager.StartCoroutine(manager.KillEnemy(saucer, Quaternion.identity));
	}

	[Fact]
	public void ChainReachesSameColourThroughEarlierKillsButNotOthers()
	{
		// Reds at x 0, 6, 12 and 18, blue at 3, red at 30. s[4] is set dying first. Killing s[0]
		// takes s[1] and s[2] but not the blue s[3] or s[5], which is 12 past s[4], and scores 45,
		// the rate for three kills.
		List<CEnemy> s = LevelSaucers(6);
		Place(s[0], EColor.Red, 0);
		Place(s[1], EColor.Red, 6);
		Place(s[2], EColor.Red, 12);
		Place(s[3], EColor.Blue, 3);
		Place(s[4], EColor.Red, 18);
		Place(s[5], EColor.Red, 30);
		s[4].StartCoroutine(s[4].Kill(5, Quaternion.identity));
		Kill(s[0]);
		Assert.Equal(new[] { true, true, true, false, true, false }, s.Select(e => e.IsDying()));
		Assert.Equal(45, Play.Score);
	}

	[Theory]
	[InlineData(2, 20)]
	[InlineData(3, 45)]
	[InlineData(6, 120)]
	[InlineData(11, 275)]
	public void ScoreRateRisesWithTheChainSize(int kills, int points)
	{
		List<CEnemy> s = LevelSaucers(11);
		// The first kills saucers sit 6 apart from x 0; the rest start at x 100 or beyond. Points
		// grow faster than the count: 2 give 20 (10 each), 3 give 45 (15 each), 6 give 120 (20
		// each), 11 give 275 (25 each).
		for (int i = 0; i < s.Count; i++) Place(s[i], EColor.Red, i < kills ? 6 * i : 100 + 6 * i);
		Kill(s[0]);
		Assert.Equal(points, Play.Score);
	}

	[Fact]
	public void NoWinWhileTheAttackIsStillRunning()
	{
		Play.Start();
		Play.StartLevel(1);
		Play.Run("wait 2");
		Assert.Equal(2, Play.Saucers().Length);
		// Only two saucers are out at 2 s. One shot kills both for 20, yet the scene stays
		// Level001 because more are still due.
		Play.Shoot(Play.Saucers()[1], "Red");
		Assert.Equal(20, Play.Score);
		Play.Run("wait 1");
		Assert.Equal("Level001", Play.Scene);
	}

	[Fact]
	public void NoWinBeforeALateAttackHasSpawned()
	{
		Play.Start();
		Play.Run("wait 1", "tap Arcade_Button");
		Play.WaitFor("Level001", 1);
		// A 9 s waitBeforeAttack means no saucer is out at 9.5 s, yet the level is not won; one
		// appears a second later.
		Play.Find<CEnemyManager>().waitBeforeAttack = 9;
		Play.Run("wait 9.5");
		Assert.Equal("Level001", Play.Scene);
		Play.Run("wait 1");
		Assert.Single(Play.Saucers());
	}

	[Fact]
	public void ALevelIsWonWhenItsLastTwoChainsDieCloseTogether()
	{
		Play.Start();
		// The last two shots, 0.1 s apart, leave the final two chains dying together, and the
		// level is still won, with 50 points.
		Play.Run("wait 1", "tap Arcade_Button", "wait 8", "tap Blue_Bullet", "tap 594 501", "wait 0.6",
			"tap Red_Bullet", "tap 474 575", "wait 1.5", "tap Blue_Bullet", "tap 690 486", "wait 0.1", "tap 505 555", "wait 1");
		Assert.Equal(50, Play.Score);
		Assert.True(Play.WaitFor("Level002", 5));
	}

	[Fact]
	public void ABulletStopsAtAnObstacle()
	{
		Play.Start();
		Play.StartLevel(2);
		Play.TapAt(GameObject.Find("Obstacle").transform.position);
		Assert.NotNull(Play.Find<CBullet>());
		Play.Run("wait 0.6");
		Assert.Null(Play.Find<CBullet>());
	}

	[Fact]
	public void WavesSpawnAtTheirTimesWithAKillRadiusFromTheirSpeed()
	{
		Play.Start();
		Play.Run("wait 1", "tap Arcade_Button");
		Play.WaitFor("Level001", 1);
		// The first saucer appears between 0.9 and 1.1 s after the load, the second between 2.1
		// and 2.3 s, and both have a kill radius of 7.
		Play.Run("wait 0.9");
		Assert.Empty(Play.Saucers());
		Play.Run("wait 0.2");
		Assert.Single(Play.Saucers());
		Play.Run("wait 1");
		Assert.Single(Play.Saucers());
		Play.Run("wait 0.2");
		Assert.Equal(2, Play.Saucers().Length);
		Assert.All(Play.Saucers(), s => Assert.Equal(7, s.GetRadiusOfDead(), 3));
	}

	[Fact]
	public void SpeedRisesWithTheScoreForLivingSaucersToo()
	{
		Play.Start();
		Play.Run("wait 1", "tap Puzzle_Button");
		Play.WaitFor("PuzzleMode", 1);
		Play.Run("wait 2.5");
		CEnemy lead = Play.Saucers().Last();
		// A score of 2000 also speeds up saucers already flying. After 1.3 s to settle, the lead
		// covers 3.5 to 4.5 units in 0.5 s, that is 7 to 9 units a second.
		Play.Find<CGameManager>().SetScore(2000);
		Play.Run("wait 1.3");
		Vector3 before = lead.transform.position;
		Play.Run("wait 0.5");
		Assert.InRange(Vector3.Distance(before, lead.transform.position), 3.5f, 4.5f);
	}

	class JumpProbe : CEnemyJumpingUFO
	{
		public float At(float distance) { totalDistance = distance; return CalculateHeight(); }
	}

	class WaveProbe : CEnemyWavingUFO
	{
		public float At(float distance) { totalDistance = distance; return CalculateHeight(); }
	}

	[Fact]
	public void JumpingAndWavingSaucersRiseAboveThePath()
	{
		Play.Start();
		JumpProbe jump = new GameObject("jump").AddComponent<JumpProbe>();
		jump.parabolaHeight = 4;
		jump.parabolaWidth = 10;
		// Height 4 and width 10 repeat every 10 units: 0 at the ends, 4 at distance 5, and 3 at
		// 17.5, which is 7.5 into the second jump. A kill radius set to 20 reads back as 25.
		Assert.Equal(new[] { 0f, 4f, 0f, 3f }, new[] { 0, 5, 10, 17.5f }.Select(d => (float) Math.Round(jump.At(d), 3)));
		jump.SetRadiusOfDead(20);
		Assert.Equal(25, jump.GetRadiusOfDead());
		WaveProbe wave = new GameObject("wave").AddComponent<WaveProbe>();
		wave.waveAmplitude = 2;
		wave.wavePeriod = 10;
		// Amplitude 2 and period 10 follow 1 + 2·sin(2πd/10): d 2.5 gives 3, 7.5 gives -1, 12.5
		// gives 3 again.
		Assert.Equal(new[] { 1f, 3f, -1f, 3f }, new[] { 0, 2.5f, 7.5f, 12.5f }.Select(d => (float) Math.Round(wave.At(d), 3)));
	}

	[Fact]
	public void LoadLevelZeroGoesToTheMenuAndPastTheLastToTheEnd()
	{
		Play.Start();
		Play.Run("wait 1");
		CGameManager manager = Play.Find<CGameManager>();
		// Level 3, past the last one, loads EndOfGame; level 0 loads MainMenu.
		manager.LoadLevel(3);
		Assert.True(Play.WaitFor("EndOfGame", 1));
		manager.LoadLevel(0);
		Assert.True(Play.WaitFor("MainMenu", 1));
	}

	[Fact]
	public void UnlockedLevelsAndHighscoresOnlyGoUp()
	{
		Play.Start();
		Play.Run("wait 1");
		CGameManager manager = Play.Find<CGameManager>();
		manager.NewGame();
		// Lower values are ignored: saving 2 then 1 keeps 2, and 50 then 10 keeps 50.
		manager.SaveAvailableLevels(2);
		manager.SaveAvailableLevels(1);
		Assert.Equal(2, manager.GetAvailableLevels());
		manager.SaveHighscore(50);
		manager.SaveHighscore(10);
		Assert.Equal(50, manager.GetHighscore());
	}

	[Fact]
	public void PauseIsRefusedWhileTheSceneChanges()
	{
		Play.Start();
		Play.Run("wait 1");
		CGameManager manager = Play.Find<CGameManager>();
		manager.SurvivalMode();
		// Straight after SurvivalMode the scene is still changing, so TogglePause does nothing; a
		// second later it pauses.
		manager.TogglePause();
		Assert.False(manager.IsPaused());
		Play.Run("wait 1");
		manager.TogglePause();
		Assert.True(manager.IsPaused());
	}

	[Fact]
	public void ColourChangesOnlyForTheButtonTurningOnWithANewColour()
	{
		Play.Start();
		Play.StartLevel(1);
		CGUIPanels panels = Play.Find<CGUIPanels>();
		UIRadioBtn red = GameObject.Find("Red_Bullet").GetComponent<UIRadioBtn>();
		UIRadioBtn blue = GameObject.Find("Blue_Bullet").GetComponent<UIRadioBtn>();
		// Red is already the current colour and Blue's button is not on, so neither call plays
		// ChangeBullet and the colour stays Red.
		Assert.DoesNotContain("ChangeBullet", Play.During(() => panels.ChangeColor(red)));
		Assert.DoesNotContain("ChangeBullet", Play.During(() => panels.ChangeColor(blue)));
		Assert.Equal(EColor.Red, Play.Find<CPlayer>().GetColor());
	}

	[Fact]
	public void CurvePassesThroughItsControlPointsInOrder()
	{
		Play.Start();
		GameObject path = new GameObject("path");
		Vector3[] points = { new Vector3(0, 0, 40), new Vector3(10, 5, 40), new Vector3(20, -5, 40), new Vector3(30, 0, 40) };
		// The children are created first and then positioned in child order, so the curve sees the
		// points in the array's order.
		foreach (Vector3 p in points) new GameObject("point").transform.parent = path.transform;
		int i = 0;
		foreach (Transform point in path.transform) point.position = points[i++];
		Curve curve = new Curve(path);
		Assert.Equal(points[0], curve.curvePoints[0]);
		Assert.Equal(points[3], curve.curvePoints[curve.curvePoints.Length - 1]);
		for (i = 1; i < points.Length; i++) {
			Assert.True(curve.GetNearestCurveSmoothPoint(i) > curve.GetNearestCurveSmoothPoint(i - 1));
			Assert.Equal(points[i], curve.curvePoints[curve.GetNearestCurveSmoothPoint(i)]);
		}
	}

	[Fact]
	public void ARepeatedMessageGrowsOneMessagesHistory()
	{
		// ClearAll resets the static console first. Two logs under one key and one title merge
		// into one message: its history keeps both values in order, its value is the later one,
		// and the entry takes the later colour.
		Obvobex.Console.ClearAll();
		Obvobex.Console.Log("key", "same", "first", Color.white);
		Obvobex.Console.Log("key", "same", "second", Color.yellow);
		Obvobex.Entry entry = Obvobex.Console.entries["key"];
		Obvobex.Message message = entry.GetMessageHolder().Values.Single();
		Assert.Equal(new[] { "first", "second" }, message.history.Select(h => h.Value));
		Assert.Equal("second", message.Value);
		Assert.Equal(Color.yellow, entry.color);
	}

	[Fact]
	public void AutoclearDropsOnlyMessagesOlderThan180Seconds()
	{
		Play.Start();
		Play.Run("wait 1");
		Debug.Log("old");
		Debug.Log("new");
		Dictionary<string, Obvobex.Message> messages = Obvobex.Console.entries["UNITY DEBUG"].GetMessageHolder();
		// Last-seen times are set back by hand: 181 s is past the limit and 170 s is not, so
		// Autoclear keeps only the newer message.
		messages["Log : old"].lastTime = DateTime.Now.AddSeconds(-181);
		messages["Log : new"].lastTime = DateTime.Now.AddSeconds(-170);
		Play.Run("key BackQuote", "click Autoclear", "wait 0.1");
		Assert.Equal(new[] { "Log : new" }, messages.Keys);
	}

	[Fact]
	public void AnOwnerlessEntryWithoutNoMonobehIsRemoved()
	{
		Play.Start();
		Play.Run("wait 1");
		// An entry put straight into the table has no owner, unlike one made through Log; opening
		// the console removes it and keeps the logged one.
		Obvobex.Entry orphan = new Obvobex.Entry();
		orphan.Add("text", "", Color.white);
		Obvobex.Console.entries["orphan"] = orphan;
		Obvobex.Console.Log("kept", "text", "", Color.white);
		Play.Run("key BackQuote");
		Assert.Equal(new object[] { "kept" }, Obvobex.Console.entries.Keys);
	}

	[Fact]
	public void ABoneWithoutABipedRootRemovesItself()
	{
		Play.Start();
		GameObject bone = new GameObject("Bip01 Arm");
		// The parent is a plain object named Bip01, so the gizmo pass finds no biped root and the
		// bone removes its own component.
		bone.transform.parent = new GameObject("Bip01").transform;
		bone.AddComponent<CsBipedBone>();
		Engine.DrawGizmos(null);
		Assert.Null(bone.GetComponent<CsBipedBone>());
	}
}
