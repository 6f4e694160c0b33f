// The host: registers the build list's scenes (their objects, with blank placeholder art), opens
// the first, and turns a user's commands into taps, keys, clicks and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Printed for an unknown first word, and also whenever Run catches a FormatException or
	/// ArgumentException while parsing a number or key name.
	/// </summary>
	public const string Usage = "commands: wait S, tap PATH, tap X Y, slide PATH VALUE, key NAME, click TEXT, look [PATH], gui, gizmos [PATH]";

	/// <summary>
	/// ColorNames and Colors run in parallel: index i pairs a name with its Color, and the prefab
	/// materials, the HUD bullets and the radio buttons all follow this order, so Red is 0 and
	/// Yellow is 3.
	/// </summary>
	static readonly string[] ColorNames = { "Red", "Blue", "Green", "Yellow" };
	static readonly Color[] Colors = { Color.red, Color.blue, Color.green, Color.yellow };

	/// <summary>
	/// MakePrefabs fills these once in Start, and later scene builders read them. They must
	/// therefore be set before the first LoadScene.
	/// </summary>
	static CEnemy normalUFO, jumpingUFO, wavingUFO;
	static CBullet bullet;
	static GameObject[] hudBullets;

	/// <summary>
	/// Registration order is the order the engine keeps in sceneNames, which gives the index that
	/// kept behaviours receive in OnLevelWasLoaded; Title is built at once by the last line.
	/// </summary>
	public static void Start(string prefsFile)
	{
		Engine.Reset();
		PlayerPrefs.Open(prefsFile);
		Screen.SetResolution(1024, 768, true);
		// Prefabs come first because LoadScene("Title") below builds a scene straight away, and
		// every builder takes its saucers and bullets from the static fields.
		MakePrefabs();
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("Level001", () => Level(1));
		Engine.RegisterScene("Level002", () => Level(2));
		Engine.RegisterScene("SurvivalMode", Survival);
		Engine.RegisterScene("PuzzleMode", Puzzle);
		Engine.RegisterScene("GameOver", GameOver);
		Engine.RegisterScene("EndOfGame", EndOfGame);
		Engine.LoadScene("Title");
	}

	/// <summary>
	/// Acting commands drive the engine by whole frames: wait runs many, slide, key and click run
	/// one each, and tap runs one unless it finds nothing to tap.
	/// </summary>
	public static void Run(string command)
	{
		Engine.Print("> " + command);
		// Only the first space splits the command, so "slide MainMenu/Main
		// Camera/PanelManager/Options_Panel/Sound_Slider 0.5" gives the word "slide" and keeps the
		// whole path and value in rest.
		string[] words = command.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
				case "": break;
				case "wait":
					// The seconds are turned into frames and rounded, so "wait 1.5" at the default
					// 30 frames a second runs 45 frames, and "wait 0" runs none.
					for (int i = (int) Math.Round(Number(rest) * Engine.FrameRate); i > 0; i--) Engine.Frame();
					break;
				case "tap": Tap(rest); break;
				case "slide":
					// The value is the last word, so the path may itself hold spaces, as "Main
					// Camera" does. With no space, cut is -1 and Substring throws
					// ArgumentOutOfRangeException, an ArgumentException, so Usage is printed.
					int cut = rest.LastIndexOf(' ');
					UISlider slider = Control<UISlider>(rest.Substring(0, cut));
					if (slider != null) slider.Value = Number(rest.Substring(cut + 1));
					Engine.Frame();
					break;
				case "key":
					// An unknown key name makes Enum.Parse throw an ArgumentException, which is
					// caught below. A known key is held down for exactly one frame and then
					// released.
					Engine.keysDown.Add((KeyCode) Enum.Parse(typeof(KeyCode), rest));
					Engine.Frame();
					Engine.keysDown.Clear();
					break;
				case "click":
					// During the frame's MouseUp pass, the text is compared with the start of each
					// GUI control's label. The frame clears it whether or not a control took it.
					Engine.click = rest;
					Engine.Frame();
					break;
				case "look":
					// With a path, only that object's subtree is printed; without one, every root
					// object and all its children are printed.
					if (rest != "") Describe(Control<Transform>(rest), "");
					else foreach (GameObject go in Engine.Objects) if (go.transform.parent == null) Describe(go.transform, "");
					break;
				case "gui":
					foreach (string line in Engine.guiLines) Engine.Print(line);
					break;
				case "gizmos":
					// When the path names an object, that object's behaviours also draw their
					// selected gizmos; an unknown path draws only the ordinary gizmos.
					foreach (string line in Engine.DrawGizmos(rest == "" ? null : GameObject.Find(rest))) Engine.Print(line);
					break;
				default: Engine.Print(Usage); break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException) {
			Engine.Print(Usage);
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Returns null, after printing "nothing at PATH", both when no object has that path and when
	/// the object lacks a T.
	/// </summary>
	static T Control<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		T control = go == null ? null : go.GetComponent<T>();
		if (control == null) Engine.Print("nothing at " + path);
		return control;
	}

	/// <summary>
	/// Exactly two words that both parse as numbers are taken as a screen point, so "tap 512 384"
	/// hits the middle of the 1024x768 screen; anything else is looked up as a path.
	/// </summary>
	static void Tap(string rest)
	{
		string[] xy = rest.Split(' ');
		float x, y;
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
			Engine.mousePosition = new Vector3(x, y, 0);
			Engine.mouseDown = true;
			// The scene's non-control hit delegate runs before the frame, and the pointer is
			// already placed and held down, so that frame's Update sees both.
			UIManager.TapOutsideControls();
			Engine.Frame();
			Engine.mouseDown = false;
			return;
		}
		GameObject control = GameObject.Find(rest);
		UIRadioBtn radio = control == null ? null : control.GetComponent<UIRadioBtn>();
		if (radio != null) {
			// A radio button is switched on directly, which turns its siblings off and fires its
			// change delegate; it is never tapped as a UIButton.
			radio.Value = true;
		} else {
			UIButton button = Control<UIButton>(rest);
			// Control has already printed why, and no frame is spent.
			if (button == null) return;
			button.Tap();
		}
		Engine.Frame();
	}

	/// <summary>Prints the object's path, position and what its parts show, then its children.</summary>
	static void Describe(Transform t, string parentPath)
	{
		if (t == null) return;
		// A child's path is its parent's path, a slash and its own name, for example MainMenu/Main
		// Camera/Background_Panel.
		string path = parentPath + t.name;
		List<string> parts = new List<string> { path, t.position.ToString() };
		if (t.localScale != Vector3.one) parts.Add("scale " + t.localScale);
		foreach (Component c in t.gameObject.GetComponents<Component>()) {
			if (c is SpriteText) parts.Add("text \"" + ((SpriteText) c).Text + "\"");
			else if (c is UISlider) parts.Add("slider " + ((UISlider) c).Value.ToString("0.00", CultureInfo.InvariantCulture));
			else if (c is UIRadioBtn) parts.Add(((UIRadioBtn) c).Value ? "on" : "off");
			else if (c is Renderer) {
				Renderer r = (Renderer) c;
				Material m = r.sharedMaterial;
				parts.Add("renderer " + (r.enabled ? "on" : "off") + (m == null ? "" : " " + m.color + (m.mainTexture == null ? "" : " texture " + m.mainTexture.name)));
			} else if (c is Collider && Camera.main != null) {
				Vector3 p = Camera.main.WorldToScreenPoint(t.position);
				if (p.z > 0) parts.Add(string.Format(CultureInfo.InvariantCulture, "screen {0:0} {1:0}", p.x, p.y));
			} else if (c is MonoBehaviour && !(c is iTween)) parts.Add(c.GetType().Name);
		}
		Engine.Print(string.Join("  ", parts));
		foreach (Transform child in t) Describe(child, path + "/");
	}

	/// <summary>
	/// The position is local to the parent, so with no parent it is the world position.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Material Paint(string name, Color color)
	{
		Material material = new Material();
		material.name = name;
		material.color = color;
		return material;
	}

	/// <summary>
	/// Each quad gets its own material, named like the object, so look prints the colour separately
	/// for every quad.
	/// </summary>
	static GameObject Quad(string name, GameObject parent, Color color)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = Paint(name, color);
		return go;
	}

	/// <summary>
	/// When tapped, the button sends the method name as a message to the script's GameObject, so
	/// the method must exist on a component there.
	/// </summary>
	static void Button(string name, GameObject parent, MonoBehaviour script, string method)
	{
		UIButton button = Make(name, parent).AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
	}

	static void MakePrefabs()
	{
		normalUFO = Engine.Prefab(() => Saucer<CEnemyNormalUFO>("NormalUFO"));
		CEnemyJumpingUFO jumping = Engine.Prefab(() => Saucer<CEnemyJumpingUFO>("JumpingUFO"));
		jumping.parabolaHeight = 4;
		jumping.parabolaWidth = 10;
		jumpingUFO = jumping;
		CEnemyWavingUFO waving = Engine.Prefab(() => Saucer<CEnemyWavingUFO>("WavingUFO"));
		waving.waveAmplitude = 2;
		waving.wavePeriod = 10;
		wavingUFO = waving;
		// Bullet and trail material i are named after ColorNames[i], so "Red_Bullet" sits at index
		// 0.
		bullet = Engine.Prefab(() => {
			GameObject go = Make("Bullet", null);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<SphereCollider>();
			CBullet b = go.AddComponent<CBullet>();
			b.speed = 100;
			b.maxDistance = 100;
			for (int i = 0; i < ColorNames.Length; i++) {
				b.bulletMaterials[i].material = Paint(ColorNames[i] + "_Bullet", Colors[i]);
				b.trailMaterials[i].material = Paint(ColorNames[i] + "_Trail", Colors[i]);
			}
			return b;
		});
		hudBullets = new GameObject[ColorNames.Length];
		// Prefab runs the lambda at once, so each lambda reads i while it still holds this pass's
		// index.
		for (int i = 0; i < ColorNames.Length; i++) hudBullets[i] = Engine.Prefab(() => Quad(ColorNames[i] + "_Bullet", null, Colors[i]));
	}

	/// <summary>
	/// Each saucer carries four hidden coloured sprites as children, one per colour in ColorNames
	/// order, plus a sphere collider of radius 3 for its hits.
	/// </summary>
	static T Saucer<T>(string name) where T : CEnemy
	{
		GameObject go = Make(name, null);
		T saucer = go.AddComponent<T>();
		go.AddComponent<SphereCollider>().radius = 3;
		for (int i = 0; i < ColorNames.Length; i++) {
			GameObject sprite = Quad(ColorNames[i] + "_UFO", go, Colors[i]);
			sprite.renderer.enabled = false;
			sprite.AddComponent<SpriteBase>();
		}
		return saucer;
	}

	/// <summary>
	/// The order is normal, jumping, waving, and it is shared by survival, puzzle and game over.
	/// </summary>
	static CEnemy[] Saucers() { return new CEnemy[] { normalUFO, jumpingUFO, wavingUFO }; }

	static GameObject MainCamera(GameObject parent)
	{
		GameObject camera = Make("Main Camera", parent);
		// Camera.main looks for this tag, and both Describe and CMouseInput depend on it.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	static void SpriteManagers()
	{
		GameObject managers = Make("SpriteManager", null);
		foreach (string color in ColorNames) Make(color + "UFOManager", managers).AddComponent<SpriteManager>();
	}

	/// <summary>A path at the saucers' depth, from left to right across the screen.</summary>
	static GameObject Path(string name, float y)
	{
		GameObject path = Make(name, null);
		float[] xs = { -25, -8, 8, 25 }, ys = { 0, 4, -4, 0 };
		for (int i = 0; i < xs.Length; i++) Make("Point" + i, path, xs[i], y + ys[i], 40);
		return path;
	}

	static CEnemyWave Wave(GameObject path, float startTime, params CEnemyGroup[] groups)
	{
		CEnemyWave wave = new CEnemyWave();
		wave.path = path;
		wave.startTime = startTime;
		// Every wave uses the same speed of 5.
		wave.speed = 5;
		wave.enemyGroups = groups;
		return wave;
	}

	static CEnemyGroup Group(CEnemy type, EColor color, int count)
	{
		CEnemyGroup group = new CEnemyGroup();
		group.enemyType = type;
		group.enemyColor = color;
		group.numberOfEnemies = count;
		return group;
	}

	static void Title()
	{
		Make("Title", null).AddComponent<CTitleScreen>();
		GameObject manager = Make("GameManager", null);
		manager.AddComponent<CGameManager>();
		manager.AddComponent<ObvobexConsoleRuntime>();
		AudioManager audio = Make("AudioManager", null).AddComponent<AudioManager>();
		audio.music = new AudioClip("Music", 120);
		audio.soundChangeBullet = new AudioClip("ChangeBullet", 0.2f);
		audio.soundMenuOK = new AudioClip("MenuOK", 0.3f);
		audio.soundMenuCancel = new AudioClip("MenuCancel", 0.3f);
		audio.soundShoot = new AudioClip("Shoot", 0.2f);
		audio.soundUFOChangeColor = new AudioClip("UFOChangeColor", 0.3f);
		audio.soundUFODying = new AudioClip("UFODying", 0.5f);

		GameObject character = Make("Character", null);
		// CsBiped is added before the bones exist, but while a scene is being built the engine
		// delays Awake and OnEnable until the build ends, so its OnEnable still finds the Bip01
		// bones below.
		character.AddComponent<CsBiped>();
		GameObject pelvis = Make("Bip01", character, 0, 1, 0);
		GameObject spine = Make("Bip01 Spine", pelvis, 0, 0.3f, 0);
		Make("Bip01 Head", spine, 0, 0.5f, 0);
		Make("Bip01 Neck", spine, 0, 0.05f, 0);
		Make("Bip01 Footsteps", pelvis, 0, -1, 0);
	}

	static void MainMenu()
	{
		GameObject root = Make("MainMenu", null);
		CMainMenu menu = root.AddComponent<CMainMenu>();
		// One texture per level scene, with six non-level scenes subtracted from the level count;
		// the textures are named Level1, Level2 and so on.
		menu.levelTextures = new Texture2D[Application.levelCount - 6];
		for (int i = 0; i < menu.levelTextures.Length; i++) {
			menu.levelTextures[i] = new Texture2D(4, 4);
			menu.levelTextures[i].name = "Level" + (i + 1);
		}
		GameObject camera = MainCamera(root);
		GameObject backgrounds = Make("Background_Panel", camera, 0, 0, 60);
		foreach (string name in new[] { "Background_Main_Menu", "Background_Tank", "Background_Yellow_UFO", "Background_Blue_UFO", "Background_Red_UFO" })
			Quad(name, backgrounds, Color.white);
		GameObject panels = Make("PanelManager", camera, 0, 0, 40);
		Quad("Credits_Background", Make("Credits_Panel", panels), Color.white);
		GameObject options = Make("Options_Panel", panels);
		Quad("Options_Background", options, Color.white);
		Make("Sound_Slider", options).AddComponent<UISlider>();
		Make("Music_Slider", options).AddComponent<UISlider>();
		GameObject select = Make("Select_Level_Panel", panels);
		GameObject background = Quad("Select_Level_Background", select, Color.white);
		foreach (string name in new[] { "OldLevelTexture", "CurrentLevelTexture" }) {
			GameObject picture = Quad(name, background, Color.white);
			picture.transform.localScale = new Vector3(8, 6, 1);
			Quad("LevelBlocked", picture, Color.white);
		}
		Make("Level_Name", select).AddComponent<SpriteText>();
		string[] buttons = { "Survival", "Arcade", "Puzzle", "Next_Level", "Previous_Level" };
		// These run parallel to buttons: the object "Next_Level_Button" calls NextLevel, and the
		// others follow the same pattern.
		string[] methods = { "Survival", "Arcade", "Puzzle", "NextLevel", "PreviousLevel" };
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i] + "_Button", select, menu, methods[i]);
	}

	/// <summary>What every play scene holds: sprite managers, camera, player and the GUI panels.</summary>
	static T Play<T, TPanels>(string playerName) where T : CPlayer where TPanels : MonoBehaviour
	{
		SpriteManagers();
		MainCamera(null);
		T player = Make(playerName, null, 0, -15, 0).AddComponent<T>();
		// The player shoots copies of the bullet prefab built in MakePrefabs.
		player.bullet = bullet;

		GameObject root = Make("GUIPanels", null, 0, 0, 10);
		TPanels panels = root.AddComponent<TPanels>();
		GameObject background = Make("Bullet_Panel_Background", Make("Bullet_Panel", root));
		// Only the regular panels get colour radio buttons. The first, Red, starts on, which
		// matches CPlayer's starting colour.
		if (typeof(TPanels) == typeof(CGUIPanels))
			for (int i = 0; i < ColorNames.Length; i++) Make(ColorNames[i] + "_Bullet", background).AddComponent<UIRadioBtn>().Value = (i == 0);
		Button("Pause_Button", root, panels, "TogglePause");
		GameObject pause = Make("Pause_Panel", root, 0, 0, -20);
		Button("Resume_Button", pause, panels, "TogglePause");
		Button("Main_Menu_Button", pause, panels, "MainMenu");
		Make("Sound_Slider", pause).AddComponent<UISlider>();
		Make("Music_Slider", pause).AddComponent<UISlider>();
		return player;
	}

	static void Level(int number)
	{
		Play<CPlayer, CGUIPanels>("Player");
		CEnemyManager manager = Make("EnemyManager", null).AddComponent<CEnemyManager>();
		// Level 1 is one wave of three red and two blue normal saucers. Any other number builds
		// level 2's two waves, the second starting at 2 on a path 15 units lower.
		if (number == 1) {
			manager.enemyWaves = new[] { Wave(Path("Path", 10), 0, Group(normalUFO, EColor.Red, 3), Group(normalUFO, EColor.Blue, 2)) };
		} else {
			manager.enemyWaves = new[] {
				Wave(Path("Path1", 10), 0, Group(jumpingUFO, EColor.Green, 2)),
				Wave(Path("Path2", -5), 2, Group(wavingUFO, EColor.Yellow, 2))
			};
			// Level 2's obstacle is a tagged sphere of radius 2 at the saucers' depth, one unit
			// above the player's height.
			GameObject obstacle = Make("Obstacle", null, 0, -14, 40);
			obstacle.tag = "Obstacle";
			obstacle.AddComponent<SphereCollider>().radius = 2;
		}
	}

	static void Survival()
	{
		Play<CPlayer, CGUIPanels>("Player");
		CEnemyManagerSurvivalMode manager = Make("EnemyManager", null).AddComponent<CEnemyManagerSurvivalMode>();
		manager.enemyTypes = Saucers();
		manager.path = Path("Path", 10);
	}

	static void Puzzle()
	{
		Play<CPlayerPuzzleMode, CGUIPanelsPuzzleMode>("PlayerPuzzleMode");
		CHUDPuzzleMode hud = Make("HUDPuzzleMode", null, -25, -15, 40).AddComponent<CHUDPuzzleMode>();
		// hudBullets follow ColorNames order, so index 0 is red and index 3 is yellow.
		hud.redBullet = hudBullets[0];
		hud.blueBullet = hudBullets[1];
		hud.greenBullet = hudBullets[2];
		hud.yellowBullet = hudBullets[3];
		CEnemyManagerPuzzleMode manager = Make("EnemyManager", null).AddComponent<CEnemyManagerPuzzleMode>();
		manager.enemyTypes = Saucers();
		manager.path = Path("Path", 10);
	}

	static void Scoreboard(GameObject panel)
	{
		Make("Score_Text", panel).AddComponent<SpriteText>().Text = "Score: ";
		Quad("New_Highscore_Text", panel, Color.white);
	}

	static void GameOver()
	{
		SpriteManagers();
		MainCamera(null);
		Make("GameOver", null).AddComponent<CGameOver>().enemyTypes = Saucers();
		// Game over holds sprite managers and a camera, so its saucers can be drawn; the
		// end-of-game scene builds neither.
		Scoreboard(Make("HUDGameOver", null));
	}

	static void EndOfGame()
	{
		Make("EndOfGame", null).AddComponent<CEndOfGame>();
		// The score text ends up at HUDEndOfGame/GUI_Panels/Background.
		Scoreboard(Make("Background", Make("GUI_Panels", Make("HUDEndOfGame", null))));
	}
}
