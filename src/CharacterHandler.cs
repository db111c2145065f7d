/*
 * Runs one player's health, runes, attacks, double jump and riding of a golem, and mirrors each
 * count onto HUD icons. Trigger callbacks set slowed, golemInZone and golem, and pick up runes and
 * hearts, and Update acts on these flags each frame. JoinGolem turns runes into golem health,
 * parents the player to the golem's neck, hands over the camera and disables the player's own
 * movement and collisions. LeaveGolem reverses these steps; it runs on a button press or when the
 * golem's health reaches 0. Deaths and losses go to GameHandler.gameHandler.
 */
using UnityEngine;
 

public class CharacterHandler : MonoBehaviour {
	public GameObject cameraHolder;
	public int playerNumber;

	private Vector3 startPos;
	private Quaternion startRot;

	private bool slowed;

	public int playerHealth = 10;
	/// <summary>
	/// healthIcons needs at least MAX_HEALTH entries, because UpdateHealth indexes it up to
	/// MAX_HEALTH - 1.
	/// </summary>
	private int MAX_HEALTH = 10;

	private GameObject golem;
	public int gHealth;
	public int runes;
	/// <summary>
	/// runeIcons needs MAX_RUNES entries and golemHealthIcons needs MAX_GHEALTH entries. Two runes
	/// at 3 each fill the golem's 6.
	/// </summary>
	private int MAX_RUNES = 2;
	private int MAX_GHEALTH = 6;

	private float invinceTimer;
	/// <summary>
	/// Every ChangeHealth call sets this timer, heals included, and Update counts it down. Damage
	/// in OnTriggerEnter is ignored until it reaches 0.
	/// </summary>
	private float INVINCE = 0.6f;

	public bool oldGolemIn;
	public bool golemInZone;
	public bool golemInUse;

	public GameObject attackCollider;

	public GameObject[] runeIcons;
	public GameObject[] healthIcons;
	public GameObject[] golemHealthIcons;

	public bool doubleJump;

	public AudioClip swordSwing;
	public AudioClip takeDamage;

	// Use this for initialization
	void Start () {
		startPos = transform.position;
		startRot = transform.rotation;

		Reset ();
	}
	
	// Update is called once per frame
	void Update () {
		// slowed is set while in a Slow zone and cleared on leaving it or by Reset.
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().slowed = slowed;
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("Sitting", golemInUse);

		// The golem's own health is polled, and the HUD is redrawn only when it changes. At 0 the
		// player is ejected.
		if (golemInUse) {
			int golemHealth = golem.GetComponent<GolemController> ().GetHealth ();
			if (golemHealth != gHealth) {
				gHealth = golemHealth;
				UpdateHealthGolem (gHealth, MAX_GHEALTH);
				if (golemHealth == 0) {
					LeaveGolem ();
				}
			}
		}

		if (invinceTimer > 0)
			invinceTimer -= Time.deltaTime;

		AnimatorStateInfo stateInfo = GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.GetCurrentAnimatorStateInfo(0);
		// The attack collider is live only during the downward melee state, so hits land only
		// mid-swing.
		if (stateInfo.IsName("standing_melee_attack_downward")) {
			attackCollider.SetActive (true);
		} else {
			attackCollider.SetActive (false);
		}

		if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Fire3" + playerNumber) || UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Fire1" + playerNumber)) {
			if (golemInUse) {
				if (golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().anim != null) {
					golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().anim.SetTrigger ("Attack");
				}
				golem.GetComponent<GolemController>().TurnOnAttack();
			} else {
				// A new swing is not triggered while one is already playing.
				if (!GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().anim.GetCurrentAnimatorStateInfo (0).IsName ("standing_melee_attack_downward")) {
					GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().anim.SetTrigger ("Attack");
					GameHandler.gameHandler.HandleClip (swordSwing);
				}
			}
		}
		if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Fire4" + playerNumber)) {
			// Joining requires standing in a golem trigger and holding at least one rune;
			// otherwise the same button leaves a ridden golem.
			if (golemInZone && runes > 0) {
				JoinGolem ();
			} else if (golemInUse) {
				LeaveGolem ();
			}
		}
		// OnTriggerStay sets both flags, and Update then clears oldGolemIn. If a frame passes
		// without OnTriggerStay, oldGolemIn stays false and golemInZone is dropped here, so
		// leaving the trigger needs no OnTriggerExit case.
		if (oldGolemIn == false && golemInZone == true) {
			golemInZone = false;
		}
		if (golemInZone) {
			oldGolemIn = false;
		}

		// An airborne player gets one extra jump, which is restored on touching ground. Riding a
		// golem skips this.
		if (golemInUse == false) {
			bool current = GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().m_IsGrounded;
			if (current) {
				doubleJump = false;
			} else {
				if (!doubleJump) {
					if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Jump" + playerNumber)) {
						GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().DoubleJump ();
						doubleJump = true;
					}
				}
			}
		}
	}

	public void Reset() {
		slowed = false;
		gHealth = 0;
		playerHealth = MAX_HEALTH;
		runes = 0;
		UpdateHealth (playerHealth, MAX_HEALTH);
		UpdateHealthGolem (gHealth, MAX_GHEALTH);
		UpdateRunes (runes, MAX_RUNES);
		invinceTimer = 0;
		// The respawn point is random, with x in -48.5..51 and z in -88..47, at height 2.
		transform.position = new Vector3 (Random.Range (-48.5f, 51.0f), 2.0f, Random.Range (-88.0f, 47.0f));

	}

	public void CollectRune(int num) {
		runes += num;

		// Runes are clamped to 0..MAX_RUNES (2), one HUD icon each.
		if (runes > MAX_RUNES) {
			runes = MAX_RUNES;
		}
		if (runes < 0) {
			runes = 0;
		}

		UpdateRunes (runes, MAX_RUNES);
	}

	void OnTriggerEnter(Collider col) {
		// The player's own attack collider is excluded so a swing cannot hurt its owner.
		if (col.gameObject.tag == "AttackCollider" && col.gameObject != attackCollider) {
			if (invinceTimer <= 0) {
				ChangeHealth (-col.gameObject.GetComponent<DamageOutput> ().damage);
				this.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().anim.SetTrigger ("Hurt");
				GameHandler.gameHandler.HandleClip (takeDamage);
			}
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.gameObject.tag == "Slow") {
			slowed = false;
		}
	}

	void OnTriggerStay(Collider col) {
		if (col.gameObject.tag == "Slow") {
			print("slow");
			slowed = true;
		}
		if(col.gameObject.tag == "GolemTrigger") {
			golemInZone = true;
			oldGolemIn = true;
			golem = col.gameObject.transform.parent.gameObject;
		}

		// Pickups are deactivated before they count, since OnTriggerStay repeats every physics
		// step.
		if (col.gameObject.tag == "RuneTrigger") {
			col.gameObject.SetActive (false);
			CollectRune (1);
		}

		if (col.gameObject.tag == "HeartTrigger") {
			col.gameObject.SetActive (false);
			ChangeHealth (1);
		}
	}

	public void GameOverPlayer() {
		GameHandler.gameHandler.PlayerLost(playerNumber);
	}

	public void ChangeHealth(int num) {
		invinceTimer = INVINCE;
		playerHealth += num;

		if (playerHealth > MAX_HEALTH) {
			playerHealth = MAX_HEALTH;
		}
		// At 0 or below, death is reported with this player's number. playerHealth is not raised
		// back to 0.
		if (playerHealth <= 0) {
			GameHandler.gameHandler.PlayerDeath(playerNumber);
		}

		UpdateHealth (playerHealth, MAX_HEALTH);
	}

	public void UpdateRunes(int runes, int MAX_RUNES) {
		for (int i = 0; i < MAX_RUNES; i++) {
			if (i < runes) {
				runeIcons [i].SetActive (true);
			} else {
				runeIcons [i].SetActive (false);
			} 
		}
	}

	public void UpdateHealth(int playerHealth, int MAX_HEALTH) {
		for (int i = 0; i < MAX_HEALTH; i++) {
			if (i < playerHealth) {
				healthIcons [i].SetActive (true);
			} else {
				healthIcons [i].SetActive (false);
			}
		}
	}

	public void UpdateHealthGolem(int gHealth, int MAX_GHEALTH) {
		for (int i = 0; i < MAX_GHEALTH; i++) {
			if (i < gHealth) {
				golemHealthIcons [i].SetActive (true);
			} else {
				golemHealthIcons [i].SetActive (false);
			}
		}
	}

	public void JoinGolem() {
		// Each rune gives 3 golem health, so 1 rune gives 3 and 2 runes give 6.
		gHealth = runes * 3;
		runes = 0;

		//Scale Camera
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController>().m_Cam.transform.parent.gameObject.GetComponent<CameraController>().FlipSize(true);

		//Move Camera
		// The camera rig now tracks the golem instead of the player.
		cameraHolder.GetComponent<CameraController>().charPos = golem;


		//Move Player into Golem
		transform.rotation = golem.GetComponent<GolemController> ().neck.transform.rotation;
		// The golem is given the player number and starting health before it is enabled.
		golem.GetComponent<GolemController> ().PlayerJoin (playerNumber, gHealth);
		golem.GetComponent<GolemController> ().enabled = true;
		// The player is parented to the neck with a zero local position, so it rides along.
		transform.SetParent(golem.GetComponent<GolemController>().neck.transform);
		transform.localPosition = new Vector3 (0, 0, 0);

		//Link camera
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController> ().m_Cam = GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController> ().m_Cam;

		//Disable Original stuff
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController> ().enabled = false;
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().enabled = false;
		GetComponent<Rigidbody> ().detectCollisions = false;
		// The body's position is frozen so physics cannot pull it off the neck.
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

		UpdateRunes (runes, MAX_RUNES);
		UpdateHealthGolem (gHealth, MAX_GHEALTH);	

		golemInUse = true;
		CollectRune (0);
	}

	public void LeaveGolem() {

		//Unscale camera
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController>().m_Cam.transform.parent.gameObject.GetComponent<CameraController>().FlipSize(false);

		//Move Camera
		cameraHolder.GetComponent<CameraController>().charPos = gameObject;

		//Stop Golem
		golem.GetComponent<GolemController> ().PlayerLeave ();
		golem.GetComponent<GolemController> ().enabled = false;

		//Move around character
		transform.SetParent(null);

		//Re-enable Original stuff
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController> ().enabled = true;
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter> ().enabled = true;

		//Fix animation bug
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Forward", 0);
        // The golem's animator parameters are zeroed so it stops walking, jumping, turning or
        // attacking once empty.
        golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("Attack", false);
        golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("OnGround", false);
        golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Jump", 0);
        golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Forward", 0);
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Turn", 0);

		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
		// This returns to the rotation-only freeze used while on foot.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;


		gHealth = 0;
		UpdateHealthGolem (gHealth, MAX_GHEALTH);

		transform.rotation = Quaternion.identity;

		// The zone flags are cleared so rejoining needs a fresh stay in the trigger.
		oldGolemIn = false;
		golemInZone = false;
		golemInUse = false;
	}
}
