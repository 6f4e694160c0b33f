/*
 * Spawns single saucers one after another on one path until lose is set. The score sets the spawn
 * speed and how many enemy types can be chosen. Speed only rises: a higher value is pushed to
 * every live saucer, while a lower value only applies to the saucers spawned after it. Each saucer
 * gets a random color, or keeps the previous color on one extra outcome.
 */
using System;
using UnityEngine;
using System.Collections;

public class CEnemyManagerPuzzleMode : AEnemyManager
{
	public CEnemy[] enemyTypes;
	public GameObject path;
	public float waitBeforeAttack;
	public float baseSpeed = 5.0f;
	protected float currentSpeed;

	public override IEnumerator LaunchAttack()
	{
		this.attackFinished = false;
		this.lose = false;
		this.waitBeforeAttack = this.waitBeforeAttack+1;

		yield return new WaitForSeconds(this.waitBeforeAttack);

		int numColors = Enum.GetNames(typeof(EColor)).Length;
		int numEnemyTypes = this.enemyTypes.Length;
		float newSpeed = this.baseSpeed;
		EColor enemyColor = EColor.Red;
		EColor lastColor = enemyColor;
		while(!this.lose)
		{
			int score = this.gameManager.GetScore();
			// For example, a score of 2500 gives 5 + 2 + 1.25 = 8.25. A score of 3000 gives 5 + 0
			// + 1.5 = 6.5, which is below 8.25, so live saucers keep 8.25 while new ones spawn at
			// 6.5.
			newSpeed = this.baseSpeed + (score / 1000 % 3) + (score / 2000.0f);
			if(newSpeed > this.currentSpeed)
			{
				this.ChangeSpeed(newSpeed);
			}
			// The int upper bound is exclusive. At a score of 0 the range is -1..0, and both
			// results map to 0. At a score of 3000 the range is -1..2, so type 0 gets two of the
			// four outcomes.
			int indexEnemyType = UnityEngine.Random.Range(-1, Mathf.FloorToInt(Mathf.Min(numEnemyTypes, 1 + score/1500)));
			if(indexEnemyType < 0)
			{
				indexEnemyType = 0;
			}
			CEnemy enemyType = this.enemyTypes[indexEnemyType];
			lastColor = enemyColor;
			// The extra outcome, numColors, keeps the last color.
			int randomNumber = UnityEngine.Random.Range(0, numColors + 1);
			if(randomNumber < numColors)
			{
				enemyColor = (EColor) randomNumber;
			}
			else
			{
				enemyColor = lastColor;
			}
			// At any speed the spawns stay six units apart. The kill radius is that gap plus two.
			float timeBetweenEnemies = 6.0f / newSpeed;
			float radiusOfDead = newSpeed * timeBetweenEnemies + 2.0f;
			StartCoroutine(this.CreateEnemy(enemyType, enemyColor, newSpeed, radiusOfDead, 0f, this.path));
			yield return new WaitForSeconds(timeBetweenEnemies);
		}
		yield return 0;
	}

	protected void ChangeSpeed(float newSpeed)
	{
		this.currentSpeed = newSpeed;
		foreach(CEnemy enemy in GameObject.FindObjectsOfType(typeof(CEnemy)))
		{
			enemy.SetSpeed(newSpeed);
		}
	}
}
