/*
 * Runs a scripted attack. It schedules every enemy of every configured wave onto its wave's path,
 * waits for the longest wave to finish, and declares a win if no saucer is left.
 */
using UnityEngine;
using System.Collections;

public class CEnemyManager : AEnemyManager
{
	public CEnemyWave[] enemyWaves;
	public float waitBeforeAttack;

	public override IEnumerator LaunchAttack()
	{
		this.attackFinished = false;
		this.lose = false;
		// This changes the stored field, so each new call to LaunchAttack starts one second later
		// than the previous one.
		this.waitBeforeAttack = this.waitBeforeAttack+1;
		float totalAttackTime = 0.0f;
		// A wave lasts its startTime plus one gap per enemy. For example, startTime 2 and speed 3
		// (a 2 s gap) with groups of 3 and 2 enemies give 2 + 5·2 = 12 s.
		foreach(CEnemyWave wave in this.enemyWaves)
		{
			float waveAttackTime = wave.startTime;
			foreach(CEnemyGroup group in wave.enemyGroups)
			{
				waveAttackTime = waveAttackTime + group.numberOfEnemies * wave.GetTimeBetweenEnemies();
			}
			totalAttackTime = Mathf.Max(totalAttackTime, waveAttackTime);
		}
		foreach(CEnemyWave wave in this.enemyWaves)
		{
			float timeBetweenEnemies = wave.GetTimeBetweenEnemies();
			// This is the distance between two spawns at the wave's speed, plus one.
			float radiusOfDead = wave.speed * timeBetweenEnemies + 1;
			int enemyCount = 0;
			foreach(CEnemyGroup group in wave.enemyGroups)
			{
				for(int i = 0; i < group.numberOfEnemies; i++)
				{
					// enemyCount runs across all groups of a wave, so the groups spawn one after
					// another on the same gap rather than all at once.
					float waitTime = timeBetweenEnemies * enemyCount + this.waitBeforeAttack + wave.startTime;
					StartCoroutine(this.CreateEnemy(group.enemyType, group.enemyColor, wave.speed, radiusOfDead, waitTime, wave.path));
					enemyCount++;
				}
			}
		}
		yield return new WaitForSeconds(totalAttackTime + this.waitBeforeAttack);
		this.attackFinished = true;
		yield return new WaitForSeconds(2);
		// A win is declared only if no saucer is left 2 s after the attack ends; otherwise the
		// outcome is decided elsewhere.
		if(GameObject.FindObjectOfType(typeof(CEnemy)) == null)
		{
			yield return StartCoroutine(OnPlayerWin());
		}
	}
}
