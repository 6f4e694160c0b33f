/*
 * Runs the puzzle-mode HUD's pause panel, pause button and volume sliders, and passes touches that
 * miss the UI to the puzzle player. Start finds the controls and the player, fills the sliders
 * from the audio manager before attaching their handler, and places the bullet panel and pause
 * button by aspect ratio. The other methods rely on Start having run.
 */
using UnityEngine;

public class CGUIPanelsPuzzleMode : MonoBehaviour
{
	private CGameManager gameManager;
	private AudioManager audioManager;
	private CPlayerPuzzleMode player;
	
	private Transform bulletPanel;
	private Transform pausePanel;
	private UIButton pauseButton;
	
	private UISlider musicSlider, soundSlider;
	
	/// <summary>
	/// A flipped z-sign shows or hides the pause panel, and the flip happens only when the pause
	/// state really changed. This keeps the panel in step with the pause state.
	/// </summary>
	public void TogglePause()
	{
		this.PlaySoundMenuOK();
		bool paused = gameManager.IsPaused();
		gameManager.TogglePause();
		if(gameManager.IsPaused() != paused)
		{
			this.pausePanel.localPosition = new Vector3(pausePanel.localPosition.x, pausePanel.localPosition.y, -pausePanel.localPosition.z);
		}
	}
	
	/// <summary>
	/// This toggles the pause state and then hands off to the game manager's main menu.
	/// </summary>
	public void MainMenu()
	{
		this.PlaySoundMenuOK();
		gameManager.TogglePause();
		gameManager.MainMenu();
	}
	
	/// <summary>
	/// Start registers this for touches that hit no UI control, so such a touch turns the puzzle
	/// player's input on again.
	/// </summary>
	public void ProcessPlayerInput(POINTER_INFO ptr)
	{
		this.player.SetProcessInput(true);
	}
	
	/// <summary>
	/// Both sliders share this handler, which tells them apart by reference.
	/// </summary>
	public void ChangeVolume(IUIObject obj)
	{
		if(obj == this.musicSlider)
		{
			this.ChangeMusicVolume();
		}
		else if(obj == this.soundSlider)
		{
			this.ChangeSoundVolume();
		}
	}

    /// <summary>
    /// Each change applies the new volume and saves the preferences straight away.
    /// </summary>
    public void ChangeMusicVolume()
	{
		this.audioManager.ChangeMusicVolume(this.musicSlider.Value);
		this.audioManager.SavePreferences();
	}
	
	public void ChangeSoundVolume()
	{
		this.audioManager.ChangeSoundVolume(this.soundSlider.Value);
		this.audioManager.SavePreferences();
	}

	public void PlaySoundMenuOK()
	{
		this.audioManager.PlaySound(this.audioManager.soundMenuOK);
	}
	
	public void PlaySoundMenuCancel()
	{
		this.audioManager.PlaySound(this.audioManager.soundMenuCancel);
	}
	
	// Use this for initialization
	void Start ()
	{
		this.gameManager = (CGameManager) GameObject.FindObjectOfType(typeof(CGameManager));
		this.audioManager = (AudioManager) GameObject.FindObjectOfType(typeof(AudioManager));

		this.player = GameObject.Find("PlayerPuzzleMode").GetComponent<CPlayerPuzzleMode>();
		
		this.bulletPanel = this.transform.Find("Bullet_Panel");
		this.pausePanel = this.transform.Find("Pause_Panel");
		this.pauseButton = this.transform.Find("Pause_Button").GetComponent<UIButton>();
		
		UIManager.instance.SetNonUIHitDelegate(this.ProcessPlayerInput);
		
		
		this.soundSlider = GameObject.Find("Sound_Slider").GetComponent<UISlider>();
        this.musicSlider = GameObject.Find("Music_Slider").GetComponent<UISlider>();
        
        // The sliders are set before the handler is attached, so the initial values cause no save.
        this.soundSlider.Value = this.audioManager.GetSoundVolume();
        this.musicSlider.Value = this.audioManager.GetMusicVolume();
        
		this.soundSlider.SetValueChangedDelegate(this.ChangeVolume);
		this.musicSlider.SetValueChangedDelegate(this.ChangeVolume);
		
		// Calculating the aspect ratio for adjusting in-game positions
        const float minAspect = 1.25f;
        const float maxAspect = 16f/9f;  // Not 16/9 itself
        float aspect = (float) Screen.width / (float) Screen.height;
        // Maps 1.25 to 0 and 16:9 to 1. For example, 4:3 gives about 0.158, which puts the panel
        // at about x 20.6.
        float aspectRatio = (aspect - minAspect) / (maxAspect - minAspect);
        
        const float panelXMin = 19f, panelXMax = 29f;
        float panelX = panelXMin + (panelXMax - panelXMin) * aspectRatio;
        this.bulletPanel = this.transform.Find("Bullet_Panel");
        this.bulletPanel.position = new Vector3(panelX, this.bulletPanel.position.y, this.bulletPanel.position.z);

        // The pause button mirrors the panel on the other side, two units further out.
        this.pauseButton.transform.position = new Vector3(-2f - panelX, this.pauseButton.transform.position.y, this.pauseButton.transform.position.z);

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
    public void OnApplicationPause(bool pause)
    {
    }
}
