using UnityEngine;

/// <summary>
/// Sits on a character's root and gives every bone below it a CsBipedBone, which draws the bones
/// as gizmos with these settings.
/// </summary>
[ExecuteInEditMode]
public class CsBiped : MonoBehaviour {

	public bool showBones=true;

	public Color colorBone=Color.white;

	public Color colorSelected=Color.yellow;

	public string[] boneNamePrefix={"Bip"};

	void OnEnable(){
		AddBones(transform);
	}

	void AddBones(Transform bone){
		foreach(Transform child in bone)
		{
			if(child.GetComponent<CsBipedBone>()==null)
			{
				child.gameObject.AddComponent<CsBipedBone>();
			}
			AddBones(child);
		}
	}
}
