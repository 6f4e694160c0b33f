using UnityEngine;

/// <summary>
/// Aims at the world point under the pointer, at the player's target depth.
/// </summary>
public class CMouseInput : IPlayerInput {

	protected Vector3 targetPosition;

	public Vector3 GetTargetPosition() {
		return targetPosition;
	}

	public void UpdateInput(CPlayer player) {
		Vector3 pointer = Input.mousePosition;
		targetPosition = Camera.main.ScreenToWorldPoint(new Vector3(pointer.x, pointer.y, player.targetDepth));
	}
}
