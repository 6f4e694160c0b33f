// Stand-in for the EZ GUI plug-in: the controls the scripts use, tapped and slid by the host.
using UnityEngine;

public interface IUIObject { }

public struct POINTER_INFO { }

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIButton : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public void Tap()
	{
		scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke);
	}
}

/// <summary>Turning one on turns off the radio buttons under the same parent.</summary>
public class UIRadioBtn : MonoBehaviour, IUIObject
{
	bool value;
	EZValueChangedDelegate changed;

	public bool Value
	{
		get { return value; }
		set
		{
			if (this.value == value) return;
			this.value = value;
			if (changed != null) changed(this);
			if (!value) return;
			foreach (Transform sibling in transform.parent) {
				UIRadioBtn other = sibling.GetComponent<UIRadioBtn>();
				if (other != null && other != this) other.Value = false;
			}
		}
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changed = del; }
}

public class UISlider : MonoBehaviour, IUIObject
{
	float value;
	EZValueChangedDelegate changed;

	public float Value
	{
		get { return value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (this.value == value) return;
			this.value = value;
			if (changed != null) changed(this);
		}
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changed = del; }
}

public class UIManager : MonoBehaviour
{
	public delegate void NonUIHitDelegate(POINTER_INFO ptr);

	static UIManager current;
	NonUIHitDelegate nonUIHit;

	public static UIManager instance
	{
		get
		{
			if (current == null) current = new GameObject("UIManager").AddComponent<UIManager>();
			return current;
		}
	}

	public void SetNonUIHitDelegate(NonUIHitDelegate del) { nonUIHit = del; }

	/// <summary>Hands a tap that hit no control to the scene's delegate, if the scene has a UIManager.</summary>
	public static void TapOutsideControls()
	{
		if (current != null && current.nonUIHit != null) current.nonUIHit(new POINTER_INFO());
	}
}

public class SpriteText : MonoBehaviour
{
	public string Text { get; set; }
}
