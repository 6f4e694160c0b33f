using UnityEngine;

/// <summary>
/// The player's gun: keeps the bullet colour and shoots once toward the input's target for each
/// tap that missed the controls.
/// </summary>
public class CPlayer : MonoBehaviour {

	public CBullet bullet;
	/// <summary>
	/// Distance ahead of the camera at which the saucers fly; taps are aimed at that depth.
	/// </summary>
	public float targetDepth = 40.0f;

	protected EColor color = EColor.Red;
	protected bool processInput;
	protected IPlayerInput playerInput = new CMouseInput();
	protected AudioManager audioManager;

	public EColor GetColor() {
		return color;
	}

	public void SetColor(EColor color) {
		this.color = color;
	}

	public void SetProcessInput(bool processInput) {
		this.processInput = processInput;
	}

	protected virtual void Shoot() {
		transform.rotation = Quaternion.LookRotation(playerInput.GetTargetPosition() - transform.position);
		CBullet newBullet = (CBullet) Instantiate(bullet, transform.position, transform.rotation);
		newBullet.SetColor(color);
		audioManager.PlaySound(audioManager.soundShoot);
	}

	protected virtual void Start() {
		audioManager = (AudioManager) FindObjectOfType(typeof(AudioManager));
	}

	void Update() {
		playerInput.UpdateInput(this);

		if (processInput) {
			processInput = false;
			Shoot();
		}
	}
}
