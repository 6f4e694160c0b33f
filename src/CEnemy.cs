/*
 * Moves a saucer along a Curve's points at a set speed, one step per frame. A hit from a bullet of
 * the same color asks the enemy manager to kill the saucer; any other color recolors it. The Kill
 * coroutine flies it along a short arc with iTween while fading it, then destroys it. Reaching the
 * last curve point instead marks it complete, starts the manager's lose handling and destroys it.
 * Subclasses override UpdateTransform, SetColor and OnDying to add height offsets, recolor the
 * sprite and fade it.
 */
using UnityEngine;
using System.Collections;

public class CEnemy : MonoBehaviour
{
	protected Curve path;
	protected int currentCurvePoint;
	protected EColor color;
	/// <summary>
	/// Holds local offsets of the death arc. Kill rewrites them in place into world positions.
	/// </summary>
	protected Vector3[] dyingPath;
	protected bool complete;
	protected bool isDying;
	protected SuperSprite sprite;
	protected AEnemyManager enemyManager;
	protected AudioManager audioManager;
	
	/// <summary>
	/// Shared by all enemies and lowered once for each enemy set up in SetSpriteManagers, so an
	/// enemy set up later gets a lower draw layer than one set up earlier.
	/// </summary>
	protected static int layer = 10000;

	public float minDistanceToPoint = 1.0f;
	public float rotationDamping = 6.0f;
	protected Vector3 pathPosition = Vector3.zero;
	protected Vector3 targetPosition = Vector3.zero;
	protected Quaternion pathRotation = Quaternion.identity;
	protected float radiusOfDead = 20.0f;
	protected float speed = 15.0f;

	public EColor GetColor()
	{
		return this.color;
	}

	public bool IsDying()
	{
		return this.isDying;
	}

	public float GetRadiusOfDead()
	{
		return radiusOfDead;
	}

	public virtual void SetColor(EColor color)
	{
		this.color = color;
	}
	
	/// <summary>
	/// The curve must have at least two points, because index 1 is read here. Movement then begins
	/// toward point 0, and the start position is the curve point that GetNearestCurveSmoothPoint
	/// returns for index 0.
	/// </summary>
	public void SetPath(GameObject path)
	{
		this.path = new Curve(path);
		this.currentCurvePoint = 0;
		this.targetPosition = this.path.curvePoints[1];
		this.pathPosition = this.path.curvePoints[this.path.GetNearestCurveSmoothPoint(this.currentCurvePoint)];
		
		UpdateTransform();
	}
	
	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
	
	public virtual void SetRadiusOfDead(float radiusOfDead)
	{
		this.radiusOfDead = radiusOfDead;
	}

	public void SetSpriteManagers(SpriteManager redUFOManager, SpriteManager blueUFOManager, SpriteManager greenUFOManager, SpriteManager yellowUFOManager)
	{
		SpriteBase childSprite;

		childSprite = this.transform.Find("Red_UFO").GetComponent<SpriteBase>();
		childSprite.manager = redUFOManager;
		childSprite.managed = true;
		childSprite.drawLayer = layer;

		childSprite = this.transform.Find("Blue_UFO").GetComponent<SpriteBase>();
		childSprite.manager = blueUFOManager;
		childSprite.managed = true;
		childSprite.drawLayer = layer;

		childSprite = this.transform.Find("Green_UFO").GetComponent<SpriteBase>();
		childSprite.manager = greenUFOManager;
		childSprite.managed = true;
		childSprite.drawLayer = layer;

		childSprite = this.transform.Find("Yellow_UFO").GetComponent<SpriteBase>();
		childSprite.manager = yellowUFOManager;
		childSprite.managed = true;
		childSprite.drawLayer = layer;

		layer--;
	}

	/// <summary>
	/// isDying is set before the wait, so Update stops moving the saucer and OnHit ignores further
	/// hits during the delay.
	/// </summary>
	public IEnumerator Kill(float waitTime, Quaternion rotation)
	{
		this.isDying = true;
		if(waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		else
		{
			yield return null;
		}
		
		// Each offset is rotated by the given rotation and added to the current position. For
		// example, offset (0,3,6) with identity rotation at (10,0,0) gives (10,3,6).
		for(int i=0; i<this.dyingPath.Length; i++)
		{
			this.dyingPath[i] = this.transform.position + rotation * this.dyingPath[i];
		}

		Hashtable moveArgs = new Hashtable();
		moveArgs["time"] = 0.5f;
		moveArgs["easetype"] = "linear";
		moveArgs["path"] = this.dyingPath;
		
		Hashtable valueArgs = new Hashtable();
		valueArgs["from"] = 1.0f;
		valueArgs["to"] = 0.0f;
		valueArgs["time"] = 0.5f;
		valueArgs["onupdate"] = "OnDying";
		valueArgs["oncomplete"] = "OnDead";
		
		// Any running tween on this object is stopped first. The move then follows the arc for 0.5
		// s, while ValueTo sends a value from 1 to 0 to OnDying on each update and calls OnDead
		// when it finishes.
		iTween.Stop(this.gameObject);
		iTween.MoveTo(this.gameObject, moveArgs);
		iTween.ValueTo(this.gameObject, valueArgs);
	}

	/// <summary>
	/// The saucer reached the end of its path. complete stops Update from moving it any further.
	/// </summary>
	protected virtual void OnComplete()
	{
		this.complete = true;
		StartCoroutine(this.enemyManager.OnPlayerLose());

		iTween.Stop(this.gameObject);
		Destroy(this.gameObject);
	}

	public virtual void OnDead()
	{
		iTween.Stop(this.gameObject);
		Destroy(this.gameObject);
	}

	public virtual void OnDying(float alpha)
	{
	}

	public virtual void OnHit(EColor color, Quaternion rotation)
	{
		if(!IsDying())
		{
			if(this.GetColor() == color)
			{
				audioManager.PlaySound(audioManager.soundUFODying);
				StartCoroutine(enemyManager.KillEnemy(this, rotation));
			}
			else
			{
				audioManager.PlaySound(audioManager.soundUFOChangeColor);
				SetColor(color);
			}
		}
	}
	
	/// <summary>
	/// The saucer moves straight toward the current target point at speed units per second.
	/// pathRotation only eases toward that heading at a rate of rotationDamping per second. When
	/// the saucer is already on the target, it does not move.
	/// </summary>
	protected void CalculateMovementAlongPath()
	{
		this.targetPosition = this.path.curvePoints[this.currentCurvePoint];
		Vector3 pathDirection = this.targetPosition - this.pathPosition;
		if(pathDirection != Vector3.zero)
		{
			Quaternion targetRotation = Quaternion.LookRotation(pathDirection);
			this.pathRotation = Quaternion.Slerp(this.pathRotation, targetRotation, this.rotationDamping * Time.deltaTime);
			this.pathPosition += targetRotation * Vector3.forward * this.speed * Time.deltaTime;
		}
	}
	
	protected virtual void UpdateTransform()
	{
		this.transform.position = this.pathPosition;
	}

	public virtual void Awake()
	{
		this.dyingPath = new Vector3[3];
		this.dyingPath[0] = new Vector3(0,0,0);
		this.dyingPath[1] = new Vector3(0,3,6);
		this.dyingPath[2] = new Vector3(0,0,12);
		this.enemyManager = (AEnemyManager) GameObject.FindObjectOfType(typeof(AEnemyManager));
		this.audioManager = (AudioManager) GameObject.FindObjectOfType(typeof(AudioManager));
		this.sprite = GetComponent<SuperSprite>();
	}

	/// <summary>
	/// A point counts as reached within minDistanceToPoint. The new index is only read as the
	/// target on the next call to CalculateMovementAlongPath. Once the index passes the last point,
	/// OnComplete runs instead of a move.
	/// </summary>
	public void Update()
	{
		if((this.path != null) && !this.complete && !this.isDying && (this.currentCurvePoint >= 0))
		{
			float distanceToSplinePoint = Vector3.Distance(this.pathPosition, this.targetPosition);
			if(distanceToSplinePoint < this.minDistanceToPoint)
			{
				this.currentCurvePoint = this.currentCurvePoint + 1;
			}
			if(this.currentCurvePoint >= this.path.curvePoints.Length)
			{
				OnComplete();
				
			}
			else
			{
				CalculateMovementAlongPath();
				UpdateTransform();
			}
		}
	}
}
