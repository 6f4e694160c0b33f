/*
 * Sets up, in the inspector, a number of enemies that share one prefab and one color.
 */
using System;
using UnityEngine;

[Serializable]
public class CEnemyGroup
{
	public CEnemy enemyType;
	public EColor enemyColor;
	public int numberOfEnemies = 3;
}
