using UnityEngine;

public class GroundTrigger : MonoBehaviour {

	public bool oldGrounded;
	public bool grounded;

	/// <summary>
	/// grounded drops one physics step after the last OnTriggerStay contact.
	/// </summary>
	void FixedUpdate() {
		if (!oldGrounded && grounded) {
			grounded = false;
		}
		if (grounded) {
			oldGrounded = false;
		}
	}

	void OnTriggerStay(Collider col) {
		// Golems, golem triggers and players never count as ground.
		if (col.gameObject.tag != "GolemTrigger" && col.gameObject.tag != "Golem" && col.gameObject.tag != "Player") {
			grounded = true;
			oldGrounded = true;
		}
	}

}
