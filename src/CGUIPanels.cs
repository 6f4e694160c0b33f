/*
 * Connects the main game HUD to the game. Four radio buttons set the player's bullet color, a
 * button and a panel handle pausing, and two sliders set and save the volumes. Start must run
 * first: it finds every control by child or scene path, attaches the handlers, and positions the
 * bullet panel and the pause button to fit the screen's aspect ratio. It also sets
 * ProcessPlayerInput as the UI manager's handler for touches that miss all controls.
 */
using UnityEngine;

public class CGUIPanels : MonoBehaviour {
    private CGameManager gameManager;
    private AudioManager audioManager;
    private CPlayer player;

    /// <summary>
    /// These are found by path in Start. Every handler below assumes Start has already run.
    /// </summary>
    private UIRadioBtn redButton, blueButton, greenButton, yellowButton;
    private UIButton pauseButton;
    private UISlider musicSlider, soundSlider;
    private Transform pausePanel;

    /// <summary>
    /// All four radio buttons call this. The sender is identified by reference, and the handler
    /// acts only when that button is now on and differs from the player's current color. Calls for
    /// a button turning off, or for re-picking the current color, therefore change nothing and play
    /// no sound.
    /// </summary>
    public void ChangeColor(IUIObject obj)
    {
        EColor currentPlayerColor = this.player.GetColor();
        if((obj == this.redButton) && this.redButton.Value && (currentPlayerColor != EColor.Red))
        {
            this.audioManager.PlaySound(this.audioManager.soundChangeBullet);
            this.player.SetColor(EColor.Red);
        }
        else if((obj == this.blueButton) && this.blueButton.Value && (currentPlayerColor != EColor.Blue))
        {
            this.audioManager.PlaySound(this.audioManager.soundChangeBullet);
            this.player.SetColor(EColor.Blue);
        }
        else if((obj == this.greenButton) && this.greenButton.Value && (currentPlayerColor != EColor.Green))
        {
            this.audioManager.PlaySound(this.audioManager.soundChangeBullet);
            this.player.SetColor(EColor.Green);
        }
        else if((obj == this.yellowButton) && this.yellowButton.Value && (currentPlayerColor != EColor.Yellow))
        {
            this.audioManager.PlaySound(this.audioManager.soundChangeBullet);
            this.player.SetColor(EColor.Yellow);
        }
    }

    /// <summary>
    /// This sets a single radio button. If its change event fires, ChangeColor does nothing when
    /// the player already has that color.
    /// </summary>
    public void SetColor(EColor color)
    {
        switch(color)
        {
            case EColor.Red:
                this.redButton.Value = true;
                break;
            case EColor.Blue:
                this.blueButton.Value = true;
                break;
            case EColor.Green:
                this.greenButton.Value = true;
                break;
            case EColor.Yellow:
                this.yellowButton.Value = true;
                break;
        }
    }
    
    /// <summary>
    /// The menu sound plays whether or not the pause state actually flips.
    /// </summary>
    public void TogglePause()
    {
        this.PlaySoundMenuOK();
        bool paused = this.gameManager.IsPaused();
        this.gameManager.TogglePause();
        // Shows or hides the pause panel by flipping the sign of its z depth, only when the pause
        // state changed, which keeps it in step with the pause state.
        if (this.gameManager.IsPaused() != paused)
        {
            this.pausePanel.localPosition = new Vector3(pausePanel.localPosition.x, pausePanel.localPosition.y, -pausePanel.localPosition.z);
        }
    }

    /// <summary>
    /// This toggles the pause state and then leaves for the main menu.
    /// </summary>
    public void MainMenu()
    {
        this.PlaySoundMenuOK();
        this.gameManager.TogglePause();
        this.gameManager.MainMenu();
    }
    
    /// <summary>
    /// Start registers this for touches that hit no UI control, so such a touch turns the player's
    /// input on again.
    /// </summary>
    public void ProcessPlayerInput(POINTER_INFO ptr)
    {
        this.player.SetProcessInput(true);
    }

    /// <summary>
    /// Both sliders share this handler. The sender is matched by reference, and any other object is
    /// ignored.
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
    /// The preferences are saved on every slider change, not only on exit.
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
    void Start()
    {
        this.gameManager = (CGameManager) FindObjectOfType(typeof(CGameManager));
        this.audioManager = (AudioManager) FindObjectOfType(typeof(AudioManager));
        
        // Each path must exist and carry the component, or these lookups fail.
        this.redButton =
            this.transform.Find("Bullet_Panel/Bullet_Panel_Background/Red_Bullet").GetComponent<UIRadioBtn>();
        this.blueButton =
            this.transform.Find("Bullet_Panel/Bullet_Panel_Background/Blue_Bullet").GetComponent<UIRadioBtn>();
        this.greenButton =
            this.transform.Find("Bullet_Panel/Bullet_Panel_Background/Green_Bullet").GetComponent<UIRadioBtn>();
        this.yellowButton =
            this.transform.Find("Bullet_Panel/Bullet_Panel_Background/Yellow_Bullet").GetComponent<UIRadioBtn>();
        this.pauseButton = this.transform.Find("Pause_Button").GetComponent<UIButton>();
        this.pausePanel = this.transform.Find("Pause_Panel");

        this.player = GameObject.Find("Player").GetComponent<CPlayer>();

        // The color handler is attached only after all four buttons are found.
        this.redButton.SetValueChangedDelegate(this.ChangeColor);
        this.blueButton.SetValueChangedDelegate(this.ChangeColor);
        this.greenButton.SetValueChangedDelegate(this.ChangeColor);
        this.yellowButton.SetValueChangedDelegate(this.ChangeColor);
        
        UIManager.instance.SetNonUIHitDelegate(this.ProcessPlayerInput);
        
        const float minAspect = 1.25f;
        const float maxAspect = 16f/9f;  // Not 16/9 itself
        float aspect = (float) Screen.width / (float) Screen.height;
        // Maps 1.25 to 0 and 16:9 to 1, and extrapolates outside that range. For example, 4:3
        // gives 0.083 / 0.528 ≈ 0.158.
        float aspectRatio = (aspect - minAspect) / (maxAspect - minAspect);
        Transform panel;
        
        const float panelXMin = 19f, panelXMax = 29f;
        // For example, at 4:3 panelX is about 19 + 10 · 0.158 ≈ 20.6. The pause button goes to
        // about -22.6, mirrored two units further out.
        float panelX = panelXMin + (panelXMax - panelXMin) * aspectRatio;
        panel = this.transform.Find("Bullet_Panel");
        panel.position = new Vector3(panelX, panel.position.y, panel.position.z);
        this.pauseButton.transform.position = new Vector3(-2f - panelX, this.pauseButton.transform.position.y, this.pauseButton.transform.position.z);

        this.soundSlider = GameObject.Find("Sound_Slider").GetComponent<UISlider>();
        this.musicSlider = GameObject.Find("Music_Slider").GetComponent<UISlider>();
        
        // The sliders take the stored volumes before their handler is attached, so loading them
        // triggers no ChangeVolume and no save.
        this.soundSlider.Value = this.audioManager.GetSoundVolume();
        this.musicSlider.Value = this.audioManager.GetMusicVolume();
        
        this.soundSlider.SetValueChangedDelegate(this.ChangeVolume);
        this.musicSlider.SetValueChangedDelegate(this.ChangeVolume);
    }

    // Update is called once per frame
    public void Update()
    {
    }

    public void OnApplicationPause(bool pause)
    {
    }
}
