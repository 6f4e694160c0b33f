/*
 * Moves a coloured projectile in a straight line with iTween and destroys it when it reaches its
 * range or hits something. SetColor swaps both the mesh and trail materials to match an EColor.
 * OnTriggerEnter passes that colour to the enemy that is hit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]		// Indica que la clase se puede guardar en disco
[RequireComponent(typeof(TrailRenderer))]
public class CBullet : MonoBehaviour {

	public CColorMaterial[] bulletMaterials = CColorMaterial.CreateArray();
	public CColorMaterial[] trailMaterials = CColorMaterial.CreateArray();
	public float speed = 10.0f;
	public float maxDistance = 2000;
	public float trailRendererTime = 0.1f;
	public float trailRendererStartWidth = 0.2f;
	public float trailRendererEndWidth = 0.0f;

	protected EColor color;
	private TrailRenderer trailRenderer;

	/// <summary>
	/// Both material arrays are indexed by the EColor value, so each needs one entry per colour in
	/// enum order. The replaced material instance is destroyed so swaps do not pile up copies.
	/// </summary>
	public virtual void SetColor(EColor color) {
		this.color = color;
		Material previousMaterial = renderer.material;
		renderer.material = bulletMaterials[(int)color].material;
		Destroy(previousMaterial);

		// Esto es necesario para el TrailRenderer, ¡No cambia de color directamente!
		if (trailRenderer == null) {
			// Looked up lazily because SetColor may run before Start has cached the trail.
			trailRenderer = GetComponent<TrailRenderer>();
		}
		previousMaterial = trailRenderer.material;
		trailRenderer.material = trailMaterials[(int)color].material;
		Destroy(previousMaterial);
	}
	
	public void OnComplete() {
		Destroy(this.gameObject);
	}

	void Start() {
		// Establece propiedad de TrailRenderer (Mira a ver que no esta a null)
		if (trailRenderer == null) {
			trailRenderer = GetComponent<TrailRenderer>();
		}

		trailRenderer.time = trailRendererTime;
		trailRenderer.startWidth = trailRendererStartWidth;
		trailRenderer.endWidth = trailRendererEndWidth;

		Hashtable args = new Hashtable();
        args["speed"] = speed;
        args["oncomplete"] = "OnComplete";
		args["easetype"] = "linear";
		// The target is maxDistance along the bullet's facing. With the defaults, 2000 units at
		// speed 10 is 200 seconds of flight before OnComplete destroys it.
		args["position"] = transform.position + maxDistance * transform.forward;
		iTween.MoveTo(this.gameObject, args);				// Si llega a su destino
	}
	
	void Update() {
	}

	void OnTriggerEnter(Collider collider) {
		GameObject go = collider.gameObject;

		if (go.tag == "Obstacle") {
			Destroy(this.gameObject);
		} else {
			CEnemy enemy = collider.gameObject.GetComponent<CEnemy>();

			// Enemies already dying are ignored, and the bullet keeps flying through them.
			if (enemy != null && !enemy.IsDying()) {
				enemy.OnHit(color, transform.rotation);
				Destroy(this.gameObject);
			}
		}
	}
}
