using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host's scenes with the host's commands, as a player does.</summary>
static class Play
{
	static StringWriter output;

	public static void Start(string prefsFile = null)
	{
		output = new StringWriter();
		Engine.Out = output;
		UnityEngine.Random.seed = 7;
		Game.Start(prefsFile);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public static string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands) Game.Run(command);
		return output.ToString().Substring(from);
	}

	/// <summary>Returns what was printed while the action ran.</summary>
	public static string During(System.Action action)
	{
		int from = output.GetStringBuilder().Length;
		action();
		return output.ToString().Substring(from);
	}

	public static string Scene { get { return Engine.scene; } }

	public static T Find<T>() where T : Object { return (T) Object.FindObjectOfType(typeof(T)); }

	public static CEnemy[] Saucers()
	{
		return Object.FindObjectsOfType(typeof(CEnemy)).Cast<CEnemy>().Where(e => !e.IsDying()).OrderBy(e => e.transform.position.x).ToArray();
	}

	/// <summary>Taps the screen pixel where the saucer is, with the given bullet colour picked.</summary>
	public static string Shoot(CEnemy saucer, string color = null)
	{
		string picked = color == null ? "" : Run("tap " + color + "_Bullet");
		return picked + TapAt(saucer.transform.position) + Run("wait 1");
	}

	/// <summary>Taps the screen pixel where the world point is seen.</summary>
	public static string TapAt(Vector3 point)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(point);
		return Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0:0} {1:0}", p.x, p.y));
	}

	public static string StartLevel(int level)
	{
		PlayerPrefs.SetInt("availableLevels", level);
		Run("wait 1");
		for (int i = 1; i < level; i++) Run("tap Next_Level_Button");
		return Run("tap Arcade_Button", "wait 1");
	}

	/// <summary>Runs frames until the scene has loaded, at most the given seconds.</summary>
	public static bool WaitFor(string scene, float seconds)
	{
		for (int frame = 0; Scene != scene && frame < seconds * 30; frame++) Run("wait 0.033");
		return Scene == scene;
	}

	public static int Score { get { return Find<CGameManager>().GetScore(); } }
}
