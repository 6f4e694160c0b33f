/*
 * Persistent controller for game mode, score, level progress, pause and fading scene changes.
 * Score and highscore are kept in fields. Highscores are stored in PlayerPrefs under a key per
 * mode, and unlocked levels under "availableLevels". A scene change first fades the camera to
 * black and the score GUI out. It loads the scene in the fade callback OnLoadScene, then
 * OnLevelWasLoaded fades both back in. The OnGUI display uses visibleScore, which SetScore tweens
 * toward the real score.
 */
using UnityEngine;
using System;
using System.Collections;

public class CGameManager : MonoBehaviour {

	/// <summary>
	/// These strings are also the PlayerPrefs keys under which each mode's highscore is saved.
	/// </summary>
	public static string NORMAL_GAME = "NMH";
	public static string SURVIVAL_MODE = "SMH";
	public static string PUZZLE_MODE = "PMH";

	public bool show;
	public bool garbageCollector = false;
	
	protected bool pause;
	protected bool changingLevel;
	protected string gameMode;
	protected int highscore;
	protected int visibleHighscore;
	protected int score;
	protected int visibleScore;
	protected int currentLevel;
	protected float GUIAlpha;

	public string GetGameMode() {
		return gameMode;
	}

	public int GetScore() {
		return score;
	}

	public int GetVisibleScore() {
		return visibleScore;
	}

	/// <summary>
	/// The number of playable levels is the build's scene count minus six. LoadLevel treats any
	/// level above it as the end of the game.
	/// </summary>
	public int GetNumberOfLevels() {
		return Application.levelCount - 6;
	}

	public float GetGUIAlpha() {
		return GUIAlpha;
	}
	
	/// <summary>
	/// Without a saved value only level 1 is unlocked.
	/// </summary>
	public int GetAvailableLevels() {
		int availableLevels = 1;
		
		if (PlayerPrefs.HasKey("availableLevels")) {
			availableLevels = PlayerPrefs.GetInt("availableLevels");
		}
		
		return availableLevels;
	}

	public int GetHighscore() {
		int highscore = 0;
		
		// Reads the key for the current gameMode, so this must be called after a mode has been
		// chosen.
		if (PlayerPrefs.HasKey(gameMode)) {
			highscore = PlayerPrefs.GetInt(gameMode);
		}
		
		return highscore;
	}

	/// <summary>
	/// The shown number counts from its current value to newScore over 0.5 s. The real score
	/// changes at once. For example, at visible 100, SetScore(150) sends 100 to 150 through
	/// OnChangeVisibleScore.
	/// </summary>
	public void SetScore(int newScore) {
		Hashtable tweenArgs = new Hashtable();
		tweenArgs["from"] = (float) visibleScore;
		tweenArgs["to"] = (float) newScore;
		tweenArgs["time"] = 0.5f;
		tweenArgs["onupdate"] = "OnChangeVisibleScore";
		tweenArgs["name"] = "score";

		score = newScore;

		iTween.StopByName(this.gameObject, "score");		// Si esta parao comenzara en 0, sino continuara
		iTween.ValueTo(this.gameObject, tweenArgs);
	}


	public void OnChangeVisibleScore(float newScore) {
		visibleScore = Mathf.RoundToInt(newScore);
	}

	/// <summary>
	/// Writes only when the new score beats the stored one for the current mode.
	/// </summary>
	public void SaveHighscore(int score) {
		int highscore = GetHighscore();
		
		if (score > highscore) {
			PlayerPrefs.SetInt(gameMode, score);
		}
	}

	public void SaveAvailableLevels(int availableLevels) {
		int currentAvailableLevels = GetAvailableLevels();
		
		// Progress only grows. Replaying an earlier level never lowers the unlocked count.
		if (currentAvailableLevels < availableLevels) {
			PlayerPrefs.SetInt("availableLevels", availableLevels);
		}
	}

	public void SurvivalMode() {
		gameMode = SURVIVAL_MODE;
		highscore = GetHighscore();
		visibleHighscore = highscore;
		score = 0;
		visibleScore = 0;
		LoadScene("SurvivalMode");
	}

	public void PuzzleMode() {
		gameMode = PUZZLE_MODE;
		highscore = GetHighscore();
		visibleHighscore = highscore;
		score = 0;
		visibleScore = 0;
		LoadScene("PuzzleMode");
	}

	public void NewGame() {
		NewGame(1);
	}

	public void NewGame(int level) {
		gameMode = NORMAL_GAME;
		highscore = GetHighscore();
		// Stays 0 during the fade. OnLoadScene sets it to highscore once the level scene loads.
		visibleHighscore = 0;
		score = 0;
		visibleScore = 0;
		LoadLevel(level);
	}

	public void NextLevel() {
		LoadLevel(currentLevel + 1);
	}

	/// <summary>
	/// Level 0 goes to the main menu. Any level past GetNumberOfLevels goes to the end-of-game
	/// scene. Otherwise the level's scene is loaded and unlocked. For example, with 12 levels,
	/// LoadLevel(13) shows EndOfGame and resets currentLevel.
	/// </summary>
	public void LoadLevel(int level) {
		if (level == 0) {
			LoadScene("MainMenu");
			currentLevel = 0;
		} else if (level > GetNumberOfLevels()) {
			LoadScene("EndOfGame");
			currentLevel = 0;
		} else {
			// The level number is zero-padded to three digits, so level 7 loads "Level007".
			LoadScene(String.Format("Level{0:000}", level));		// Level001, Level002 ...
			currentLevel = level;
			SaveAvailableLevels(level);
		}
	}

	public void GameOver() {
		LoadScene("GameOver");
	}

	public void MainMenu() {
		LoadScene("MainMenu");
	}

	/// <summary>
	/// changingLevel blocks TogglePause until OnLoadScene runs. The camera fade takes 0.5 s and
	/// hands levelName to OnLoadScene when done. The GUI fades out faster, in 0.25 s.
	/// </summary>
	public void LoadScene(string levelName) {
		changingLevel = true;

		Hashtable argsFadeCamera = new Hashtable();
		argsFadeCamera["amount"] = 1.0f;
		argsFadeCamera["time"] = 0.5f;
		argsFadeCamera["oncomplete"] = "OnLoadScene";
		argsFadeCamera["oncompletetarget"] = this.gameObject;
		argsFadeCamera["oncompleteparams"] = levelName;

		Hashtable argsFadingGUI = new Hashtable();
		argsFadingGUI["from"] = 1f;
		argsFadingGUI["to"] = 0f;
		argsFadingGUI["time"] = 0.25f;
		argsFadingGUI["onupdate"] = "OnFadingGUI";

		iTween.CameraFadeTo(argsFadeCamera);
		iTween.ValueTo(this.gameObject, argsFadingGUI);
	}

	public void OnLoadScene(string levelName) {
		Application.LoadLevel(levelName);

		changingLevel = false;

		// The score GUI shows only in gameplay scenes. Any other scene, such as GameOver or
		// MainMenu, resets currentLevel to 0.
		if (levelName == "SurvivalMode" || levelName == "PuzzleMode" || levelName.StartsWith("Level")) {
			visibleHighscore = highscore;
			show = true;
		} else {
			currentLevel = 0;
			show = false;
		}
	}

	public void OnFadingGUI(float alpha) {
		GUIAlpha = alpha;
	}

	public void TogglePause() {
		// Pausing is refused while a scene change is in progress. Time.timeScale toggles between 0
		// and 1.
		if (!changingLevel) {
			pause = !pause;

			if (pause) {
				Time.timeScale = 0;
			} else {
				Time.timeScale = 1;
			}
		}
	}

	public bool IsPaused() {
		return pause;
	}

	void Awake() {
		DontDestroyOnLoad(this);
		Application.targetFrameRate = 30;	
		// Called by hand here so the first scene gets the same fade-in as later loads.
		OnLevelWasLoaded();

		// No utilizamos por ahora el guiText nativo para el marcador
		useGUILayout = false;
	}

	void Update() {
		if (garbageCollector) {
			// With the 30 fps target set in Awake, a forced collection runs about every three
			// seconds.
			if (Time.frameCount % 90 == 0) {
				GC.Collect();
			}
		}
	}

	void OnGUI() {
		if (show) {
			GUI.color = new Color(1, 1, 1, GUIAlpha);
			GUI.Label(new Rect(10, 10, 200, 20), "Score: " + visibleScore);
			GUI.Label(new Rect(10, 30, 200, 20), "Highscore: " + visibleHighscore);
		}
	}

	void OnLevelWasLoaded() {
		iTween.CameraFadeAdd();
		// The camera starts black and fades in over 0.5 s. The GUI alpha goes from 0 to 1 in 0.25
		// s after a 0.25 s delay, so it appears as the fade completes.
		iTween.CameraFadeFrom(1f, 0.5f);

		GUIAlpha = 0;

		Hashtable argsFadingGUI = new Hashtable();
		argsFadingGUI["from"] = 0f;
		argsFadingGUI["to"] = 1f;
		argsFadingGUI["time"] = 0.25f;
		argsFadingGUI["delay"] = 0.25f;
		argsFadingGUI["onupdate"] = "OnFadingGUI";
		iTween.ValueTo(this.gameObject, argsFadingGUI);
	}
}
