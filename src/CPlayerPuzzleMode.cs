using System;
using UnityEngine;

/// <summary>
/// Puzzle-mode player: shoots the colours of a random queue, shown by CHUDPuzzleMode, in turn.
/// </summary>
public class CPlayerPuzzleMode : CPlayer {

	public int queueLength = 4;

	protected EColor[] bulletQueue;
	protected CHUDPuzzleMode hud;

	protected override void Shoot() {
		base.Shoot();

		// The queue shifts one place and a new random colour joins at the end.
		for (int i = 0; i < bulletQueue.Length - 1; i++) {
			bulletQueue[i] = bulletQueue[i + 1];
		}
		bulletQueue[bulletQueue.Length - 1] = RandomColor();
		SetColor(bulletQueue[0]);
		hud.NextBullet(bulletQueue[bulletQueue.Length - 1]);
	}

	protected EColor RandomColor() {
		return (EColor) UnityEngine.Random.Range(0, Enum.GetNames(typeof(EColor)).Length);
	}

	protected override void Start() {
		base.Start();
		hud = (CHUDPuzzleMode) FindObjectOfType(typeof(CHUDPuzzleMode));

		bulletQueue = new EColor[queueLength];
		for (int i = 0; i < queueLength; i++) {
			bulletQueue[i] = RandomColor();
		}
		hud.GenerateBulletArray(bulletQueue);
		SetColor(bulletQueue[0]);
	}
}
