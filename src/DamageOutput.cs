using UnityEngine;

/// <summary>
/// Damage dealt by an attack collider; read by CharacterHandlerNetwork on trigger enter.
/// </summary>
public class DamageOutput : MonoBehaviour {
	public int damage = 1;
}
