/*
 * Makes a saucer hop along its path: the flat path position is kept, and a parabolic height is
 * added based on the distance travelled so far.
 */
using UnityEngine;

public class CEnemyJumpingUFO : CEnemyNormalUFO
{
	public float parabolaHeight;
	public float parabolaWidth;
	
	protected float totalDistance;

	protected override void UpdateTransform()
	{
		this.totalDistance = this.totalDistance + this.speed * Time.deltaTime;
		this.transform.position = new Vector3(this.pathPosition.x, this.pathPosition.y + this.CalculateHeight(), this.pathPosition.z);
	}

	public override void SetRadiusOfDead(float radiusOfDead)
	{
		this.radiusOfDead = radiusOfDead * 1.25f;
	}

	/// <summary>
	/// Each hop covers parabolaWidth of distance. With h = 2 and w = 10: a = -0.08 and b = 0.8, and
	/// at x = 5 the height is -2 + 4 = 2. The height is 0 at x = 0 and at x = w.
	/// </summary>
	protected float CalculateHeight()
	{
		int partIndex = Mathf.FloorToInt(this.totalDistance / this.parabolaWidth);
		float a = -4 * this.parabolaHeight / Mathf.Pow(this.parabolaWidth, 2);
		float b = -this.parabolaWidth * a;
		float x = this.totalDistance - partIndex * this.parabolaWidth;
		float height = a * Mathf.Pow(x, 2) + b * x;

		return height;
	}
}
