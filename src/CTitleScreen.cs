/*
 * Passes the title screen straight on: after one frame it asks the persistent game manager to fade
 * to the main menu.
 */
using UnityEngine;
using System.Collections;

public class CTitleScreen : MonoBehaviour {
	
	public CTitleScreen() {
	}
	
	void Start() {
		StartCoroutine(MainMenu());
	}

	public IEnumerator MainMenu() {
		yield return 0;		// Necesario como minimo 1 frame
		CGameManager gameManager = (CGameManager) FindObjectOfType(typeof(CGameManager));
		gameManager.MainMenu();
	}
}
