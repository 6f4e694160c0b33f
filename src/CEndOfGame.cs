/*
 * Runs the end-of-game screen. Start finds the game manager and two labels by scene path, then
 * starts two coroutines that run side by side. ShowScore appends the score to the label's text,
 * and on a new highscore it saves the score and blinks a label. GotoMainMenu ignores input for
 * three seconds and then sends a mouse press to the main menu.
 */
using UnityEngine;
using System.Collections;

public class CEndOfGame : MonoBehaviour
{
	protected CGameManager gameManager;
	protected SpriteText scoreText;
	protected MeshRenderer newHighscoreText;
	
	// Use this for initialization
	void Start ()
	{
		this.gameManager = (CGameManager) FindObjectOfType(typeof(CGameManager));
		this.scoreText = GameObject.Find("HUDEndOfGame/GUI_Panels/Background/Score_Text").GetComponent<SpriteText>();
		this.newHighscoreText = GameObject.Find("HUDEndOfGame/GUI_Panels/Background/New_Highscore_Text").GetComponent<MeshRenderer>();
		StartCoroutine(this.GotoMainMenu());
		StartCoroutine(this.ShowScore());
	}

	public IEnumerator GotoMainMenu()
	{
		yield return new WaitForSeconds(3);
		while(true)
		{
			if(Input.GetMouseButton(0))
			{
				this.gameManager.MainMenu();
			}
			yield return 0;
		}
	}
	
	public IEnumerator ShowScore()
	{
		// The stored highscore is read before SaveHighscore can overwrite it, so the comparison
		// below uses the old value.
		int previousHighscore = this.gameManager.GetHighscore();
		int score = this.gameManager.GetScore();
		this.scoreText.Text = this.scoreText.Text + score;
		this.newHighscoreText.enabled = false;
		if(score > previousHighscore)
		{
			this.gameManager.SaveHighscore(score);
			while(true)
			{
				// This loop never ends, so the label toggles every half second for as long as the
				// screen exists.
				yield return new WaitForSeconds(0.5f);
				this.newHighscoreText.enabled = !this.newHighscoreText.enabled;
			}
		}
		yield return 0;
	}
}
