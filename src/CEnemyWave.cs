/*
 * Holds one wave's settings. Enemies spawn 6 / speed seconds apart, which is six distance units at
 * that speed.
 */
using System;
using UnityEngine;

[Serializable]
public class CEnemyWave
{
	public CEnemyGroup[] enemyGroups;
	public GameObject path;
	public float startTime;
	public float speed = 1f;

	public float GetTimeBetweenEnemies()
	{
		return 6.0f / this.speed;
	}
}
