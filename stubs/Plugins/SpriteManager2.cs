// Stand-in for the SpriteManager 2 plug-in: sprites drawn by their objects' renderers.
using UnityEngine;

public class SpriteManager : MonoBehaviour { }

public class SpriteBase : MonoBehaviour
{
	public SpriteManager manager;
	public bool managed;
	public int drawLayer;
}

/// <summary>Each animation is one SpriteBase among the object's children; only the playing one is shown.</summary>
public class SuperSprite : MonoBehaviour
{
	SpriteBase current;

	public SpriteBase CurrentSprite { get { return current; } }

	public SuperSprite GetCurAnim() { return this; }

	public void PlayAnim(int index)
	{
		int i = 0;
		foreach (Transform child in transform) {
			SpriteBase sprite = child.GetComponent<SpriteBase>();
			if (sprite == null) continue;
			sprite.renderer.enabled = (i == index);
			if (i++ == index) current = sprite;
		}
	}
}
