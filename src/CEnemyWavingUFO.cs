/*
 * Makes a saucer bob along its path by adding a sine height to the path position, based on the
 * distance travelled.
 */
using UnityEngine;

public class CEnemyWavingUFO : CEnemyNormalUFO
{
	public float waveAmplitude;
	public float wavePeriod;
	
	protected float totalDistance;

	protected override void UpdateTransform()
	{
		this.totalDistance = this.totalDistance + this.speed * Time.deltaTime;
		this.transform.position = new Vector3(this.pathPosition.x, this.pathPosition.y + this.CalculateHeight(), this.pathPosition.z);
	}
	
	/// <summary>
	/// x is the fraction of the current period, so the height is 1 + A·sin(2πx). For example, with
	/// A = 2, a quarter period gives 3 and three quarters gives -1.
	/// </summary>
	protected float CalculateHeight()
	{
		float periodsTravelled = this.totalDistance / this.wavePeriod;
		int partIndex = Mathf.FloorToInt(periodsTravelled);
		float x = periodsTravelled - partIndex;
		float height = 1 + this.waveAmplitude * Mathf.Sin(2 * Mathf.PI * x);

		return height;
	}
}
