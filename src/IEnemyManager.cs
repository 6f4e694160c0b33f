/*
 * Declares enemy spawn, kill, attack and win/lose steps, each returning an IEnumerator that a
 * caller can step through as a Unity coroutine.
 */
using System.Collections;
using UnityEngine;

public interface IEnemyManager
{
	IEnumerator CreateEnemy(CEnemy type, EColor color, float speed, float radiusOfDead, float waitTime, GameObject path);
	IEnumerator KillEnemy(CEnemy deadEnemy);

	IEnumerator LaunchAttack();

	IEnumerator OnPlayerWin();
	IEnumerator OnPlayerLose();
}
