/*
 * Draws editor gizmos for one bone of a biped: a sphere at the bone and, optionally, a line to its
 * parent, in colors taken from the CsBiped on the hierarchy root. FindBiped looks up that biped
 * once and decides whether the bone is drawn at all. A bone counts only if its parent's name
 * contains one of the biped's non-empty bone name prefixes. If no CsBiped is found on the root,
 * the component destroys itself.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class CsBipedBone : MonoBehaviour {
			
	public CsBiped biped;
	
	public bool containBip=false;
	
	public bool drawLine=true;
	
	
	
	void OnDrawGizmos(){
		FindBiped();
		
		if(!biped)
		{
			DestroyImmediate(this);
			return;
		}
		
		if(!biped.showBones)return;	
		
		Gizmos.color=biped.colorBone;
		DrawSingleBone(transform);
	}
	void OnDrawGizmosSelected(){
		FindBiped();
		if(!biped)
		{
			DestroyImmediate(this);
			return;
		}
		
		if(!biped.showBones)return;					
		
		Gizmos.color=biped.colorSelected;
		DrawSingleBone(transform);
	}
	
	
	
	
	
	
	void DrawSingleBone(Transform bone){
		
		if(containBip)
		{
			// Bones closer than 0.1 units to their parent get a half-size sphere (0.005 instead of
			// 0.01).
			if(Vector3.Distance(bone.position,bone.parent.position)<0.1f)
			{
				Gizmos.DrawSphere(bone.position,0.005f);
			}else
			{
				Gizmos.DrawSphere(bone.position,0.01f);
			}
			
			if(drawLine)
			Gizmos.DrawLine(bone.position,bone.parent.position);
		}
		
		
		
		
		
	}
	void DrawSingleBoneWired(Transform bone){
		
		if(containBip)
		{
			if(Vector3.Distance(bone.position,bone.parent.position)<0.1f)
			{
				Gizmos.DrawWireSphere(bone.position,0.005f);
			}else
			{
				Gizmos.DrawWireSphere(bone.position,0.01f);
			}
			
			if(drawLine)
			Gizmos.DrawLine(bone.position,bone.parent.position);
		}
		
		
		
		
		
	}

	/// <summary>
	/// drawLine and containBip are worked out only while biped is still null, so renaming objects
	/// later does not change them.
	/// </summary>
	CsBiped FindBiped(){
		if(biped!=null)
		{
			return biped;			
		}
		
		biped=transform.root.GetComponent<CsBiped>();
		
		drawLine=!gameObject.name.Contains("Footsteps");
		
		containBip=false;
		
		if(biped==null)return biped;
		
		foreach(string prefix in biped.boneNamePrefix){
			// Empty prefixes are skipped because any name contains the empty string.
			if(!string.IsNullOrEmpty(prefix)&&transform.parent.gameObject.name.Contains(prefix))
			{
				containBip=true;
			
				break;
			}
		}
		
		
		return biped;
	}
	
	
}
