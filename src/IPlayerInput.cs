/*
 * Reads input for a given player and reports a target position.
 */
using UnityEngine;

public interface IPlayerInput
{
	Vector3 GetTargetPosition();
	void UpdateInput(CPlayer player);
}
