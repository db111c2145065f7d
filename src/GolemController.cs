/*
 * Makes a golem that a player can ride. PlayerJoin hands it to a player number, and PlayerLeave
 * frees it and turns its trigger zone back on. While it is ridden, Update locks movement during
 * the roaring and jump-attack animations, turns HurtZone hits into damage guarded by a short
 * invincibility timer, times the attack collider and allows one extra jump in the air.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

public class GolemController : MonoBehaviour {

	/// <summary>
	/// -1 means no rider; Update then only runs the invincibility timer.
	/// </summary>
	public int playerNumber = -1;
	public GameObject[] hitableZones;
	public GameObject triggerZone;
	public bool doubleJump;
	public GameObject attackCollider;
	public int health = 10;
	private float MAX_ATTACK = 0.7f;
	private float MAX_INVC = 0.7f;
	private float attackTimer = 0;
	private float invc = 0;
	public GameObject neck;
	public bool start;
	public AudioClip golemWake;
	public AudioClip golemStomp;
	public AudioClip takeDamage;

	void Update() {
		// The invincibility timer counts down to zero even when no one rides the golem.
		if (invc >= 0) {
			invc -= Time.deltaTime;
			if (invc <= 0)
				invc = 0;
		}

		if (playerNumber == -1) {
			return;
		}
		// start reaches the animator for a single frame and is then cleared, so it acts as a
		// one-shot signal.
		GetComponent<ThirdPersonCharacter>().anim.SetBool ("Start", start);
		if (start) {
			start = false;
		}

		if (GetComponent<ThirdPersonCharacter> ().anim.GetCurrentAnimatorStateInfo (0).IsName ("mutant_roaring") ||
			GetComponent<ThirdPersonCharacter> ().anim.GetCurrentAnimatorStateInfo (0).IsName ("mutant_jump_attack")) {
			GetComponent<MainPlayerController> ().PreventMovement (true);
		} else {
			GetComponent<MainPlayerController> ().PreventMovement (false);
		}
			
		if (invc == 0) {
			bool gotHit = false;
			// Any number of zones hit in one frame costs a single point of damage.
			for (int i = 0; i < hitableZones.Length; i ++) {
				if (hitableZones [i].GetComponent<HurtZone> ().IsHurt ()) {
					gotHit = true;
					hitableZones [i].GetComponent<HurtZone> ().ClearHit ();
				}
			}
			if (gotHit) {
				TakeDamage (1);
			}
		} else {
			// Hits in the 0.7 s after a hit are ignored, not kept for when it ends.
			ClearHits ();
		}

		// The collider is turned off for most of the 0.7 s attack and on only in its last window
		// of about 2.5 frames. Example: at a frame time of 0.02 s, it is on once the timer drops
		// to 0.05 or below.
		attackCollider.SetActive (attackTimer > 0);
		if (attackTimer > 0 && attackTimer <= Time.deltaTime*2.5 && attackTimer > Time.deltaTime) {
			attackTimer -= Time.deltaTime;
			attackCollider.SetActive (true);
		} else if (attackTimer > 0 && attackTimer <= Time.deltaTime) {
			attackTimer = 0;
			attackCollider.SetActive (true);
		} else if (attackTimer > 0) {
			attackTimer -= Time.deltaTime;
			attackCollider.SetActive (false);
		}
		// The trigger zone stays off for every frame the golem has a rider.
		triggerZone.SetActive (false);
		bool grounded = GetComponent<ThirdPersonCharacter> ().m_IsGrounded;
		// Landing restores the extra jump, and the jump button can use it only once while in the
		// air.
		if (grounded) {
			doubleJump = false;
		} else if (!grounded && !doubleJump) {
			if (CrossPlatformInputManager.GetButtonDown ("Jump" + playerNumber)) {
				GetComponent<ThirdPersonCharacter> ().DoubleJump ();
				doubleJump = true;
			}
		}
	}

	public void PlayerJoin(int player, int gHealth) {
		health = gHealth;
		playerNumber = player;
		GetComponent<MainPlayerController>().playerNumber = player;
		GetComponent<MainPlayerController> ().enabled = true;
		GetComponent<ThirdPersonCharacter>().enabled = true;
		triggerZone.SetActive (false);
		// Hits taken while nobody rode the golem were ignored, so none count against the rider.
		ClearHits ();
	}

	private void ClearHits() {
		for (int i = 0; i < hitableZones.Length; i ++) {
			hitableZones [i].GetComponent<HurtZone> ().ClearHit ();
		}
	}

	public void PlayerLeave() {
		playerNumber = -1;
		GetComponent<MainPlayerController>().playerNumber = -1;
		GetComponent<MainPlayerController>().enabled = false;
		GetComponent<ThirdPersonCharacter>().enabled = false;
		attackTimer = 0;
		attackCollider.SetActive (false);
		triggerZone.SetActive (true);
	}

	public int GetHealth() {
		return health;
	}

	public void TurnOnAttack() {
		attackTimer = MAX_ATTACK;
	}

	/// <summary>
	/// Health stops at zero, and each hit restarts the 0.7 s invincibility.
	/// </summary>
	public void TakeDamage(int dmg) {
		GameHandler.gameHandler.HandleClip (takeDamage);
		health-= dmg;
		if (health < 0) {
			health = 0;
		}
		invc = MAX_INVC;
	}
}
