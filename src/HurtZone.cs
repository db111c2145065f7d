/*
 * Latches a hit when this zone touches or overlaps any object tagged AttackCollider other than
 * ignoreCollider. The hit stays set until ClearHit, so GolemController polls it with IsHurt and
 * then clears it.
 */
using UnityEngine;

public class HurtZone : MonoBehaviour {

	public GameObject ignoreCollider;
	public bool hit;

	public bool IsHurt() {
		return hit;
	}

	public void ClearHit() {
		hit = false;
	}

	void OnCollisionEnter(Collision col) {
		if (col.gameObject.tag == "AttackCollider") {
			print ("4");
			if (col.gameObject != ignoreCollider)
				hit = true;
		}
	}
	void OnCollisionStay(Collision col) {
		if (col.gameObject.tag == "AttackCollider") {
			print ("3");
			if (col.gameObject != ignoreCollider)
				hit = true;
		}
	}
	/// <summary>
	/// The trigger and collision callbacks all set the same flag, whichever kind of contact occurs.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "AttackCollider") {
			print ("1");
			if (col.gameObject != ignoreCollider)
				hit = true;
		}
	}
	void OnTriggerStay(Collider col) {
		if(col.gameObject.tag == "AttackCollider") {
			print ("2");
			if (col.gameObject != ignoreCollider)
				hit = true;
		}
	}
}
