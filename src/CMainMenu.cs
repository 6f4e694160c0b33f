/*
 * Drives the main menu: mode buttons, a level picker with an animated slide between level
 * pictures, and the music and sound sliders. Mode choices and level loading go to the persistent
 * CGameManager, and volumes go to AudioManager, which saves them right away. The picker uses two
 * quads. currentLevelTexture shows the selection and oldLevelTexture shows the previous one. Each
 * has a "LevelBlocked" overlay that is visible when that level is not yet unlocked. Start places
 * the backgrounds according to the screen's aspect ratio, loads the picker's first texture and
 * binds the sliders.
 */
using UnityEngine;
using System.Collections;

public class CMainMenu : MonoBehaviour {

	public Texture2D[] levelTextures;

	/// <summary>
	/// Zero-based index into levelTextures. Level n is shown and started as n + 1.
	/// </summary>
	protected int currentLevel = 0;
	protected int changeDirection;

	protected GameObject oldLevelTexture;
	protected GameObject currentLevelTexture;

	protected SpriteText levelName;

	protected CGameManager gameManager;
	protected AudioManager audioManager;

	protected UISlider musicSlider;
	protected UISlider soundSlider;
	
	protected GameObject oldLevelBlockedTexture;
	protected GameObject currentLevelBlockedTexture;

	public void Survival() {
		PlaySoundMenuOK();
		gameManager.SurvivalMode();
	}

	public void Arcade() {
		int availableLevels = gameManager.GetAvailableLevels();

		// Index 0 is playable when at least one level is unlocked. A locked choice only plays the
		// cancel sound.
		if (currentLevel < availableLevels) {
			PlaySoundMenuOK();
			gameManager.NewGame(currentLevel + 1);
		} else {
			PlaySoundMenuCancel();
		}
	}

	public void Puzzle() {
		PlaySoundMenuOK();
		gameManager.PuzzleMode();
	}

	public void ChangeVolume(IUIObject obj) {
		// Both sliders share one callback, so the sender picks which volume changes.
		if (obj == musicSlider) {
			ChangeMusicVolume();
		} else if (obj == soundSlider) {
			ChangeSoundVolume();
		}
	}

	public void ChangeMusicVolume() {
		audioManager.ChangeMusicVolume(musicSlider.Value);
		audioManager.SavePreferences();
	}

	public void ChangeSoundVolume() {
		audioManager.ChangeSoundVolume(soundSlider.Value);
		audioManager.SavePreferences();
	}

	public void PlaySoundMenuOK() {
		audioManager.PlaySound(audioManager.soundMenuOK);
	}

	public void PlaySoundMenuCancel() {
		audioManager.PlaySound(audioManager.soundMenuCancel);
	}

	public void NextLevel() {
		if (currentLevel < levelTextures.Length - 1) {
			PlaySoundMenuOK();
			SelectLevel(currentLevel + 1);
		} else {
			PlaySoundMenuCancel();
		}
	}

	public void PreviousLevel() {
		if (currentLevel > 0) {
			PlaySoundMenuOK();
			SelectLevel(currentLevel - 1);
		} else {
			PlaySoundMenuCancel();
		}
	}

	/// <summary>
	/// Rejects out-of-range or unchanged choices. The shown picture moves to the old quad, the new
	/// picture goes on the current quad, and changeDirection records 1 for forward or -1 for back.
	/// An alpha tween from 0 to 1 over 0.5 s then drives OnUpdateAlpha.
	/// </summary>
	public void SelectLevel(int newLevel) {
		if (newLevel != currentLevel && newLevel >= 0 && newLevel < levelTextures.Length) {

			int previousLevel = currentLevel;

			oldLevelTexture.renderer.material.mainTexture = currentLevelTexture.renderer.material.mainTexture;
			currentLevelTexture.renderer.material.mainTexture = levelTextures[newLevel];
			changeDirection = (previousLevel < newLevel) ? 1 : -1;
			
			currentLevel = newLevel;
			levelName.Text = "Level " + (newLevel + 1);

			int availableLevels = gameManager.GetAvailableLevels();

			// Each overlay reflects its own level. For example, with 2 unlocked, moving from index
			// 1 to index 2 hides the old lock and shows the new one.
			oldLevelBlockedTexture.renderer.enabled = (previousLevel >= availableLevels);
			currentLevelBlockedTexture.renderer.enabled = (newLevel >= availableLevels);

			Hashtable args = new Hashtable();
			args["from"] = 0f;
			args["to"] = 1f;
			args["time"] = 0.5f;
			args["onupdate"] = "OnUpdateAlpha";
			args["onupdatetarget"] = this.gameObject;
			iTween.ValueTo(this.gameObject, args);
		}
	}

	/// <summary>
	/// The new picture and its lock fade in while sliding from x = -65 * changeDirection to 0. The
	/// old ones fade out while sliding from 0 to 65 * changeDirection. Going forward, the new
	/// picture enters from the left and the old one leaves to the right.
	/// </summary>
	public void OnUpdateAlpha(float alpha) {
		Color color = currentLevelTexture.renderer.material.color;
		color.a = alpha;
		currentLevelTexture.renderer.material.color = color;

		color = currentLevelBlockedTexture.renderer.material.color;
		color.a = alpha;
		currentLevelBlockedTexture.renderer.material.color = color;

		Vector3 position = currentLevelTexture.transform.position;
		position.x = -65 * changeDirection * (1 - alpha);
		currentLevelTexture.transform.position = position;

		// currentLevelTexture y currentLevelBlockedTexture en principio tienen el mismo tamanno
		Vector3 localScale = currentLevelTexture.transform.localScale;
		// Scale grows from 6 x 4.5 to 8 x 6; the old picture shrinks the other way a few lines
		// below.
		localScale.x = 8 - 2 * (1 - alpha);
		localScale.y = 6 - 1.5f * (1 - alpha);
		currentLevelTexture.transform.localScale = localScale;

		color = oldLevelTexture.renderer.material.color;
		color.a = 1 - alpha;
		oldLevelTexture.renderer.material.color = color;
		
		color = oldLevelBlockedTexture.renderer.material.color;
		color.a = 1 - alpha;
		oldLevelBlockedTexture.renderer.material.color = color;

		position = oldLevelTexture.transform.position;
		position.x = 65 * changeDirection * alpha;
		oldLevelTexture.transform.position = position;

		localScale = oldLevelTexture.transform.localScale;
		localScale.x = 8 - 2 * alpha;
		localScale.y = 6 - 1.5f * alpha;
		oldLevelTexture.transform.localScale = localScale;
	}

	void Start() {
		gameManager = (CGameManager) FindObjectOfType(typeof(CGameManager));
		audioManager = (AudioManager) FindObjectOfType(typeof(AudioManager));

		// Calculando ratio para hacer corresponder fondos segun resolucion
		float baseScreenProportions = 1.25f;
		float maxScreenProportions = 16/9f;
		float screenProportions = (float) Screen.width / (float) Screen.height;
		// Maps aspect 1.25 to 0 and 16:9 to 1. For example, 4:3 gives about 0.16.
		float screenCoefficient = (screenProportions - baseScreenProportions) / 
			(maxScreenProportions - baseScreenProportions);

		// Ajuste de fondos segun resolucion
		Transform transformBG = transform.Find("Main Camera/Background_Panel/Background_Main_Menu");
		// The main background sits at x 20 on the narrowest screen and at x 0 on 16:9. The other
		// pieces below use the same pattern with their own offsets.
		float x = 20 - 20 * screenCoefficient;
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);

		transformBG = transform.Find("Main Camera/Background_Panel/Background_Tank");
		x = -50 - 20 * screenCoefficient;
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);

		transformBG = transform.Find("Main Camera/Background_Panel/Background_Yellow_UFO");
		x = -100 - 50 * screenCoefficient;
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);

		transformBG = transform.Find("Main Camera/Background_Panel/Background_Blue_UFO");
		x = -70 - 20 * screenCoefficient;
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);

		transformBG = transform.Find("Main Camera/Background_Panel/Background_Red_UFO");
		x = 50 - 30 * screenCoefficient;
		// Unlike the others, this piece shifts on the y axis, from 50 down to 20 as the screen
		// widens.
		transformBG.position = new Vector3(transformBG.position.x, x, transformBG.position.z);

		x = 45 * screenCoefficient;
		Transform transformPanelManager = transform.Find("Main Camera/PanelManager");
		// The panels move from x 0 to x 45 as the screen widens. The backgrounds below are then
		// reset to world x 0.
		transformPanelManager.position = new Vector3(x, transformPanelManager.position.y, transformPanelManager.position.z);

		x = 0;
		transformBG = transform.Find("Main Camera/PanelManager/Credits_Panel/Credits_Background");
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);
		transformBG = transform.Find("Main Camera/PanelManager/Options_Panel/Options_Background");
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);

		transformBG = transform.Find("Main Camera/PanelManager/Select_Level_Panel/Select_Level_Background");
		transformBG.position = new Vector3(x, transformBG.position.y, transformBG.position.z);
		
		oldLevelTexture = transformBG.Find("OldLevelTexture").gameObject;
		currentLevelTexture = transformBG.Find("CurrentLevelTexture").gameObject;

		oldLevelTexture.renderer.material.mainTexture = levelTextures[currentLevel];
		// Both quads start on the same picture, so no transition shows until SelectLevel runs.
		currentLevelTexture.renderer.material.mainTexture = levelTextures[currentLevel];

		soundSlider = GameObject.Find("Sound_Slider").GetComponent<UISlider>();
		musicSlider = GameObject.Find("Music_Slider").GetComponent<UISlider>();
		soundSlider.Value = audioManager.GetSoundVolume();
		musicSlider.Value = audioManager.GetMusicVolume();
		// The stored volumes are set before ChangeVolume is attached, so loading them does not
		// call ChangeVolume.
		soundSlider.SetValueChangedDelegate(ChangeVolume);
		musicSlider.SetValueChangedDelegate(ChangeVolume);

		levelName = GameObject.Find("Level_Name").GetComponent<SpriteText>();
		levelName.Text = "Level " + (currentLevel + 1);

		oldLevelBlockedTexture = oldLevelTexture.transform.Find("LevelBlocked").gameObject;
		currentLevelBlockedTexture = currentLevelTexture.transform.Find("LevelBlocked").gameObject;

		int availableLevels = gameManager.GetAvailableLevels();

		// At start both quads show the same level, so both overlays share one test.
		oldLevelBlockedTexture.renderer.enabled = (currentLevel >= availableLevels);
		currentLevelBlockedTexture.renderer.enabled = (currentLevel >= availableLevels);
	}
}
