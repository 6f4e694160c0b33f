/*
 * Runs the game-over screen with three parallel coroutines started from Start. One waits and
 * returns to the main menu on a click. One shows the final score and saves a new highscore. One
 * keeps spawning coloured UFOs that fly past the camera as a backdrop. The score and highscore
 * come from the persistent CGameManager, whose gameMode still names the mode just played.
 */
using UnityEngine;
using System.Collections;

public class CGameOver : MonoBehaviour {

	public CEnemy[] enemyTypes;
	public float baseSpeed = 5;
	public float crowdFactor = 3;
	public float waitBeforeAttack;

	public GUISkin skin;

	protected CGameManager gameManager;

	protected SpriteManager redUFOManager;
	protected SpriteManager blueUFOManager;
	protected SpriteManager greenUFOManager;
	protected SpriteManager yellowUFOManager;

	protected SpriteText scoreText;
	protected MeshRenderer newHighscoreText;

	/// <summary>
	/// Clicks are ignored for the first three seconds. After that, the game manager is asked for
	/// the main menu on any frame the left button is down.
	/// </summary>
	public IEnumerator GotoMainMenu() {
		yield return new WaitForSeconds(3);	// 3 segundos

		for (;;) {
			if (Input.GetMouseButton(0)) {
				gameManager.MainMenu();
			}

			yield return 0;
		}
	}

	public IEnumerator ShowScore() {
		// Read before SaveHighscore, so the comparison is against the old record.
		int previousHighscore = gameManager.GetHighscore();
		int score = gameManager.GetScore();
		scoreText.Text += score;
		newHighscoreText.enabled = false;

		if (score > previousHighscore) {
			gameManager.SaveHighscore(score);

			// On a new record the banner toggles every 0.5 s for as long as this screen exists.
			// Otherwise it stays hidden.
			for (;;) {
				yield return new WaitForSeconds(0.5f);
				newHighscoreText.enabled = !newHighscoreText.enabled;
			}
		}
		
		yield return 0;
	}

	public IEnumerator ShowUFOs() {
		// This adds one second to the inspector delay and also changes the field itself.
		waitBeforeAttack++;
		yield return new WaitForSeconds(waitBeforeAttack);
		
		float baseScreenProportions = 1.25f;
		float maxScreenProportions = 16/9f;
		float screenProportions = (float) Screen.width / (float) Screen.height;
		// Maps the aspect ratio so that 1.25 gives 0 and 16:9 gives 1. This widens the spawn
		// spread on wider screens.
		float screenCoefficient = (screenProportions - baseScreenProportions) / 
			(maxScreenProportions - baseScreenProportions);
		
		int numColors = System.Enum.GetNames(typeof(EColor)).Length;
		int numEnemyTypes = enemyTypes.Length;
		float xMultiplier = 1;
		int xSplitter = 0;

		for (;;) {
			// Generando aleatoriamente UFO y su color
			int indexEnemyType = Random.Range(0, numEnemyTypes);
			CEnemy enemyType = enemyTypes[indexEnemyType];
			EColor enemyColor = (EColor) Random.Range(0, numColors);

			// With the defaults of 5 and 3, a UFO spawns every 0.4 s.
			float timeBetweenEnemies = 6.0f / (baseSpeed * crowdFactor);
			// xSplitter cycles 0, 1, 2, so the base offset falls in [0,7), [6.5,13.5) or [13,20).
			// It is then scaled by 1 + screenCoefficient.
			float randomNumber = 6.5f * xSplitter + Random.Range(0.0f, 7.0f);
			float x = xMultiplier * (randomNumber + randomNumber * screenCoefficient);
			// The side alternates each spawn. Combined with the three-band cycle, the pattern of
			// bands and sides repeats every six UFOs.
			xMultiplier *= -1;
			xSplitter = (xSplitter + 1) % 3;

			CEnemy enemy = (CEnemy) Instantiate(enemyType, new Vector3(x, 3, 60), Quaternion.identity);
			enemy.SetSpriteManagers(redUFOManager, blueUFOManager, greenUFOManager, yellowUFOManager);
			// SetColor runs one frame after Instantiate.
			yield return 0;

			// ¡Es un UFO!... ¡Tiene varios colores!
			enemy.SetColor(enemyColor);				// Pone el color (material/textura)

			Hashtable args = new Hashtable();
	        args["speed"] = baseSpeed;
	        args["oncompletetarget"] = this.gameObject;
	        args["oncomplete"] = "DestroyUFO";
			args["oncompleteparams"] = enemy.gameObject;
		    args["easetype"] = iTween.EaseType.linear;
		    // Each UFO flies from z 60 to z -15 at baseSpeed in a straight line. Then DestroyUFO
		    // removes it, so spawned UFOs do not accumulate.
		    args["position"] = new Vector3(enemy.transform.position.x, enemy.transform.position.y, -15);
			iTween.MoveTo(enemy.gameObject, args);

			yield return new WaitForSeconds(timeBetweenEnemies);
		}
	}

	public void DestroyUFO(Object ufo) {
		Destroy(ufo);
	}

	void Start() {
		gameManager = (CGameManager) FindObjectOfType(typeof(CGameManager));

		redUFOManager = GameObject.Find("SpriteManager/RedUFOManager").GetComponent<SpriteManager>();
		blueUFOManager = GameObject.Find("SpriteManager/BlueUFOManager").GetComponent<SpriteManager>();
		greenUFOManager = GameObject.Find("SpriteManager/GreenUFOManager").GetComponent<SpriteManager>();
		yellowUFOManager = GameObject.Find("SpriteManager/YellowUFOManager").GetComponent<SpriteManager>();

		scoreText = GameObject.Find("HUDGameOver/Score_Text").GetComponent<SpriteText>();
		newHighscoreText = GameObject.Find("HUDGameOver/New_Highscore_Text").GetComponent<MeshRenderer>();

		StartCoroutine(GotoMainMenu());
		StartCoroutine(ShowUFOs());
		StartCoroutine(ShowScore());
	}
}
