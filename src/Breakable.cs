/*
 * Tracks hit points for a breakable object and shows only the model in objects whose index matches
 * health. At zero it reveals drop, then restores full health after a countdown. Hits are ignored
 * while inv or respawn runs.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	public GameObject[] objects;
	public GameObject drop;
	public float respawn;
	public float inv;
	private float RESPAWN_RATE = 120.0f;

	public int health = 4;
	public int MAX_HEALTH = 4;
	public float MAX_INV = 0.5f;

	void Start () {
		health = MAX_HEALTH;
	}
	

	void Update () {
		// A countdown that would end within this frame resets instead of going negative.
		if (respawn > 0 && respawn <= Time.deltaTime) {
			ResetDrop ();
			respawn = 0;
		} else if (respawn > 0) {
			respawn -= Time.deltaTime;
		}

		if (inv > 0) {
			inv -= Time.deltaTime;
		}
	}

	public void ChangeHealth(int num) {
		health += num;
		if (health <= 0) {
			health = 0;
			SetDrop ();
		}
		if (health > MAX_HEALTH) {
			health = MAX_HEALTH;
		}

		// For example, health 2 leaves only objects[2] active.
		for (int i = 0; i < objects.Length; i++) {
			if (i == health) {
				objects [i].SetActive (true);
			} else {
				objects [i].SetActive (false);
			}
		}
	}

	public void ResetDrop() {
		ChangeHealth (MAX_HEALTH);
		drop.SetActive (false);
	}

	public void SetDrop() {
		drop.SetActive (true);
		respawn = RESPAWN_RATE;
	}

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "AttackCollider") {
			if (inv <= 0 && respawn <= 0) {
				ChangeHealth (-col.gameObject.GetComponent<DamageOutput> ().damage);
				inv = MAX_INV;
			}
		}
	}
}
