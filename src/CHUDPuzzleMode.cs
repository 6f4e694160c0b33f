/*
 * Shows the puzzle player's upcoming bullets as a queue of colored sprites stacked upward from
 * basePosition, in the HUD's rotated frame. GenerateBulletArray builds the queue once. NextBullet
 * then pops the front sprite, slides each remaining sprite down one slot and slides a new sprite
 * of the given color into the top slot.
 */
using UnityEngine;

public class CHUDPuzzleMode : MonoBehaviour
{
	public GameObject blueBullet;
	public GameObject greenBullet;
	public GameObject redBullet;
	public GameObject yellowBullet;
	public Vector3 basePosition = Vector3.zero;
	public float deltaX = 10f;
	public float deltaY = 5f;

	protected CPlayerPuzzleMode player;
	protected GameObject[] sprites;

	/// <summary>
	/// The front sprite is destroyed. Each later sprite tweens for 0.25 s to the spot of the one
	/// before it, and the array shifts down by one.
	/// </summary>
	public void NextBullet(EColor color)
	{
		Vector3 pastPosition = this.sprites[0].transform.position;
		Destroy(this.sprites[0].gameObject);
		GameObject bulletSprite;
		for(int i=0; i<this.sprites.Length-1; i++)
		{
			bulletSprite = this.sprites[i+1];
			iTween.MoveTo(bulletSprite, pastPosition, 0.25f);
			pastPosition = bulletSprite.transform.position;
			this.sprites[i] = bulletSprite;
		}
		bulletSprite = this.GenerateBulletSprite(color);
		bulletSprite.transform.parent = this.transform;
		bulletSprite.transform.rotation = this.transform.rotation;
		// The new sprite appears deltaX to the side of the top slot, then slides into it. For
		// example, with deltaY 5 and four slots at y 0, 5, 10 and 15, it appears at (deltaX, 15).
		bulletSprite.transform.position = this.transform.position + this.transform.rotation * (this.basePosition + new Vector3(this.deltaX, this.deltaY * (this.sprites.Length-1), 0));
		this.sprites[this.sprites.Length-1] = bulletSprite;
		iTween.MoveTo(bulletSprite, pastPosition, 0.25f);
	}

	/// <summary>
	/// Slot i is deltaY·i above basePosition. colors[0] is the front slot, which NextBullet
	/// consumes first.
	/// </summary>
	public void GenerateBulletArray(EColor[] colors)
	{
		this.sprites = new GameObject[colors.Length];
		for(int i = 0; i < this.sprites.Length; i++)
		{
			GameObject bulletSprite = this.GenerateBulletSprite(colors[i]);
			Debug.Log(bulletSprite);
			if(bulletSprite != null)
			{
				bulletSprite.transform.parent = this.transform;
				bulletSprite.transform.rotation = this.transform.rotation;
				bulletSprite.transform.position = this.transform.position + this.transform.rotation * (this.basePosition + new Vector3(0f, this.deltaY * i, 0f));
				this.sprites[i] = bulletSprite;
			}
		}
	}

	/// <summary>
	/// Returns null for any color other than the four handled cases.
	/// </summary>
	protected GameObject GenerateBulletSprite(EColor color)
	{
		GameObject sprite = null;
		switch(color)
		{
			case EColor.Red:
				sprite = (GameObject) Object.Instantiate(this.redBullet);
				break;
			case EColor.Blue:
				sprite = (GameObject) Object.Instantiate(this.blueBullet);
				break;
			case EColor.Green:
				sprite = (GameObject) Object.Instantiate(this.greenBullet);
				break;
			case EColor.Yellow:
				sprite = (GameObject) Object.Instantiate(this.yellowBullet);
				break;
		}
		return sprite;
	}

	// Use this for initialization
	void Awake()
	{
		this.player = (CPlayerPuzzleMode) GameObject.FindObjectOfType(typeof(CPlayerPuzzleMode));
	}
}
