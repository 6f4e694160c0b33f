/*
 * Spawns enemies in groups along one path until lose is set, with a pause of waitBetweenGroups
 * after each group. For each group, the score sets the enemy type, the group size and the speed.
 * Each saucer's color is picked at random, or the previous color is reused.
 */
using System;
using UnityEngine;
using System.Collections;

public class CEnemyManagerSurvivalMode : AEnemyManager
{
	public CEnemy[] enemyTypes;
	public GameObject path;
	public float waitBetweenGroups = 5.0f;
	public float waitBeforeAttack;
	public float baseSpeed = 5.0f;
	protected float currentSpeed;
	
	public int baseEnemiesPerGroup = 10;
	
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
			// The int upper bound is exclusive and -1 is clamped to 0, so type 0 is favored. For
			// example, at a score of 0 only type 0 is possible.
			int indexEnemyType = UnityEngine.Random.Range(-1, Mathf.FloorToInt(Mathf.Min(numEnemyTypes, 1 + score/1500)));
			if(indexEnemyType < 0)
			{
				indexEnemyType = 0;
			}
			CEnemy enemyType = this.enemyTypes[indexEnemyType];
			// Later types come in smaller groups. For example, base 10 at a score of 1000 gives
			// 12; with type index 1, 12 / 2 = 6 enemies.
			int enemiesPerGroup = (this.baseEnemiesPerGroup + score/500) / (indexEnemyType+1);
			// The speed is fixed for the whole group, and it only rises for live saucers. For
			// example, a score of 2500 gives 5 + 2 + 1.25 = 8.25.
			newSpeed = this.baseSpeed + (score / 1000 % 3) + (score / 2000.0f);
			if(newSpeed > this.currentSpeed)
			{
				this.ChangeSpeed(newSpeed);
			}
			// lose is checked on each spawn, so a loss stops the group partway through.
			for(int i=0; !this.lose && i<enemiesPerGroup; i++)
			{
				lastColor = enemyColor;
				int randomNumber = UnityEngine.Random.Range(0, numColors + 1);
				if(randomNumber < numColors)
				{
					enemyColor = (EColor) randomNumber;
				}
				else
				{
					enemyColor = lastColor;
				}
				float timeBetweenEnemies = 6.0f / newSpeed;
				float radiusOfDead = newSpeed * timeBetweenEnemies + 2.0f;
				StartCoroutine(this.CreateEnemy(enemyType, enemyColor, newSpeed, radiusOfDead, 0f, this.path));
				yield return new WaitForSeconds(timeBetweenEnemies);
			}
			yield return new WaitForSeconds(this.waitBetweenGroups);
		}
		yield return null;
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
