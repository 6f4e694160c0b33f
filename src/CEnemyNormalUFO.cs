/*
 * Shows a colored saucer. SetColor plays the sprite animation whose index is the EColor value, and
 * OnDying sets the alpha of the current frame's material.
 */
using UnityEngine;

[RequireComponent(typeof(SuperSprite))]
public class CEnemyNormalUFO : CEnemy
{
	public override void SetColor(EColor color)
	{
		base.SetColor(color);
		this.sprite.PlayAnim((int) color);
	}

	public override void OnDying(float alpha)
	{
		SpriteBase sprite = this.sprite.GetCurAnim().CurrentSprite;
		Color color = sprite.renderer.material.color;
		color.a = alpha;
		sprite.renderer.material.color = color;
	}
}
