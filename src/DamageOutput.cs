using UnityEngine;

/// <summary>
/// Damage dealt by an attack collider; read on trigger enter by the players and crates it hits.
/// </summary>
public class DamageOutput : MonoBehaviour {
	public int damage = 1;
}
