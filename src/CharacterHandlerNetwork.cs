/*
 * Drives one networked player character. It tints the model by whether the instance is the local
 * player, and tracks health, runes and golem health, reading input only on the local instance.
 * Runes picked up from triggers are spent to mount a golem: the character is parented to the
 * golem's neck, hands over its camera, disables its own movement and freezes its rigidbody. It
 * stays mounted until the golem's health reaches zero or the player leaves. Hits arrive through
 * trigger colliders tagged as attacks and are gated by a short invincibility timer. UI updates go
 * to per-player icon arrays when assigned, otherwise to GameHandler.gameHandler, and are skipped
 * on non-local instances.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Networking;

public class CharacterHandlerNetwork : NetworkBehaviour {

	public Material[] colorsSkins;
	public GameObject modelForMaterial;

	public Material[] glowColors;
	public GameObject glowModel1;
	public GameObject glowModel2;
	public GameObject glowModel3;

	public int playerNumber;
	public int playerHealth = 10;
	int MAX_HEALTH = 10;
	int MAX_RUNES = 2;
	int MAX_GHEALTH = 6;
	/// <summary>
	/// Seconds of invincibility; every ChangeHealth call restarts it, heals included.
	/// </summary>
	float INVINCE = .6f;
	/// <summary>
	/// Seconds the attack animation and collider stay on after a press.
	/// </summary>
	float MAX_ATTACK = .6f;

	private Vector3 startPos;
	private Quaternion startRot;
	private GameObject golem;
	public int gHealth;
	public int runes;
	private float invinceTimer;
	public bool oldGolemIn;
	public bool golemInZone;
	public bool golemInUse;
	public GameObject attackCollider;
	public float attackTimer;

	// For UI
	public GameObject[] runeIcons;
	public GameObject[] healthIcons;
	public GameObject[] golemHealthIcons;

	public bool doubleJump;

	void Start () 
	{
		// Set Color
		if(isLocalPlayer)
		{
			// Index 0 is the local player's look and index 1 every other instance, so both
			// material arrays need at least two entries.
			modelForMaterial.GetComponent<SkinnedMeshRenderer>().material = colorsSkins[0];

			glowModel1.GetComponent<MeshRenderer>().material = glowColors[0];
			glowModel2.GetComponent<MeshRenderer>().material = glowColors[0];
			glowModel3.GetComponent<MeshRenderer>().material = glowColors[0];
		}
		else
		{
			modelForMaterial.GetComponent<SkinnedMeshRenderer>().material = colorsSkins[1];

			glowModel1.GetComponent<MeshRenderer>().material = glowColors[1];
			glowModel2.GetComponent<MeshRenderer>().material = glowColors[1];
			glowModel3.GetComponent<MeshRenderer>().material = glowColors[1];
		}

		// Set Starts
		startPos = transform.position;
		// Captured before the random spawn below, so Reset returns to the editor placement, not
		// the spawn point.
		startRot = transform.rotation;

		// Set player stats
		gHealth = 0;
		// Overrides any inspector value of playerHealth.
		playerHealth = MAX_HEALTH;
		runes = 0;

		// Update UI
		UpdateHealth(playerHealth, MAX_HEALTH);
		UpdateHealthGolem(gHealth, MAX_GHEALTH);
		UpdateRunes(runes, MAX_RUNES);

		invinceTimer = 0;

		// Runs on every instance, placing it at height 2 with X in -48.5..51 and Z in -88..47.
		transform.position = new Vector3(Random.Range(-48.5f, 51.0f), 2.0f, Random.Range(-88.0f, 47.0f));
	}
	
	void Update ()
	{
		// Checks for local player
		if(!isLocalPlayer)
			return;

		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().anim.SetBool("Sitting", golemInUse);
		
		if(golemInUse)
		{
			// Golem health is polled every frame, and the UI is touched only when it changes;
			// reaching 0 ejects the player.
			int golemHealth = golem.GetComponent<GolemController>().GetHealth();
			if(golemHealth != gHealth)
			{
				gHealth = golemHealth;
				UpdateHealthGolem(gHealth, MAX_GHEALTH);
				if(golemHealth == 0)
				{
					LeaveGolem();
				}
			}
		}

		// Reduces invincibility timer
		if(invinceTimer > 0)
		{
			invinceTimer -= Time.deltaTime;
		}

		// Attack cooldown
		if(attackTimer > 0 && attackTimer <= Time.deltaTime)
		{
			// Resets Attack on whichever animator is active now, so leaving the golem mid-attack
			// resets the character's animator instead.
			if(golemInUse && golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim != null)
			{
				golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("Attack", false);
			}
			else
			{
				GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().anim.SetBool("Attack", false);
			}
			attackCollider.SetActive(false);
			attackTimer = 0;
		}
		else if(attackTimer > 0) 
		{
			// Once the remaining time is no more than this frame's delta, the branch above ends
			// the attack and sets the timer to exactly 0; 0.6 at a steady 1/60 s ends after about
			// 36 frames.
			attackTimer -= Time.deltaTime;
		}

		// Button names carry the player number, so player 2 reads "Fire12" and "Fire32"; a new
		// press restarts the full timer.
		if(CrossPlatformInputManager.GetButtonDown("Fire3" + playerNumber) || CrossPlatformInputManager.GetButtonDown("Fire1" + playerNumber))
		{
			if(golemInUse)
			{
				if(golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim != null)
				{
					golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("Attack", true);
				}
				// Mounted attacks go through the golem, and the character's own attackCollider
				// stays off.
				golem.GetComponent<GolemController>().TurnOnAttack();
			}
			else
			{
				GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().anim.SetBool("Attack", true);
				attackCollider.SetActive(true);
			}
			attackTimer = MAX_ATTACK;
		}

		if(CrossPlatformInputManager.GetButtonDown("Fire4" + playerNumber))
		{
			// Joining needs the golem zone and at least one rune; otherwise the same button
			// dismounts.
			if(golemInZone && runes > 0)
			{
				JoinGolem();
			}
			else if(golemInUse)
			{
				LeaveGolem();
			}
		}

		// OnTriggerStay sets both flags, and this frame clears oldGolemIn; if no trigger refreshes
		// it before the next Update, golemInZone drops, so the zone lasts one frame past the last
		// contact.
		if(!oldGolemIn && golemInZone)
		{
			golemInZone = false;
		}
		if(golemInZone)
		{
			oldGolemIn = false;
		}

		// Double jump
		if(!golemInUse)
		{
			// Landing re-arms the double jump, allowing one jump press per airborne stretch.
			bool isGrounded = GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().m_IsGrounded;
			if(isGrounded)
			{
				doubleJump = false;
			}
			else if(!isGrounded && !doubleJump)
			{
				if(CrossPlatformInputManager.GetButtonDown("Jump" + playerNumber))
				{
					GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().DoubleJump();
					doubleJump = true;
				}
			}
		}
	}

	public void Reset()
	{
		transform.position = startPos;
		transform.rotation = startRot;
	}

	/// <summary>
	/// Runes are clamped to 0..MAX_RUNES (2), one UI icon each.
	/// </summary>
	public void CollectRune(int num)
	{
		// For example 2 runes plus 1 clamps to 2; a negative num can lower the count, but not
		// below 0.
		runes += num;
		if(runes > MAX_RUNES)
		{
			runes = MAX_RUNES;
		}
		if(runes < 0)
		{
			runes = 0;
		}

		UpdateRunes(runes, MAX_RUNES);
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == ("AttackCollider"))
		{
			// Skips this character's own attack collider; damage comes from the other collider's
			// DamageOutput.
			if(col.gameObject != attackCollider)
			{
				if(invinceTimer <= 0)
				{
					ChangeHealth(-col.gameObject.GetComponent<DamageOutput>().damage);
				}
			}
		}
	}

	void OnTriggerStay(Collider col)
	{
		if(col.gameObject.tag == ("GolemTrigger"))
		{
			// The golem is the trigger's parent object and must be set here before JoinGolem can
			// run.
			golemInZone = true;
			oldGolemIn = true;
			golem = col.gameObject.transform.parent.gameObject;
		}
		if(col.gameObject.tag == ("RuneTrigger"))
		{
			// Deactivating the pickup stops later OnTriggerStay calls from collecting it again.
			col.gameObject.SetActive(false);
			CollectRune(1);
		}
		if(col.gameObject.tag == ("HeartTrigger"))
		{
			col.gameObject.SetActive(false);
			// Heals go through ChangeHealth, so they also start invincibility.
			ChangeHealth(1);
		}
	}

	public void GameOverPlayer()
	{
		GameHandler.gameHandler.CancelPlayer(playerNumber);
	}

	public void ChangeHealth(int num)
	{
		// Health is capped above but not below; every call at or under 0 calls GameOverPlayer
		// again.
		invinceTimer = INVINCE;
		playerHealth += num;
		if(playerHealth > MAX_HEALTH)
		{
			playerHealth = MAX_HEALTH;
		}
		if(playerHealth <= 0)
		{
			GameOverPlayer();
		}

		UpdateHealth(playerHealth, MAX_HEALTH);
	}

	/// <summary>
	/// The parameters shadow the fields, and the loop indexes up to MAX_RUNES, so runeIcons needs
	/// that many entries.
	/// </summary>
	public void UpdateRunes(int runes, int MAX_RUNES)
	{
		if(!isLocalPlayer)
		{
			return;
		}

		if(runeIcons == null || runeIcons.Length == 0)
		{
			GameHandler.gameHandler.UpdateRunes(runes, MAX_RUNES);
			return;
		}
		for(int i = 0; i < MAX_RUNES; i++)
		{
			if(i < runes)
			{
				runeIcons[i].SetActive(true);
			}
			else
			{
				runeIcons[i].SetActive(false);
			}
		}
	}

	public void UpdateHealth(int playerHealth, int MAX_HEALTH)
	{
		if(!isLocalPlayer)
		{
			return;
		}

		if(healthIcons == null || healthIcons.Length == 0)
		{
			GameHandler.gameHandler.UpdateHealth(playerHealth, MAX_HEALTH);
			return;
		}
		// For example 7 of 10 turns icons 0..6 on and 7..9 off.
		for(int i = 0; i < MAX_HEALTH; i++)
		{
			if(i < playerHealth)
			{
				healthIcons[i].SetActive(true);
			}
			else
			{
				healthIcons[i].SetActive(false);
			}
		}
	}

	public void UpdateHealthGolem(int gHealth, int MAX_GHEALTH)
	{
		if(!isLocalPlayer)
		{
			return;
		}

		if(golemHealthIcons == null || golemHealthIcons.Length == 0)
		{
			GameHandler.gameHandler.UpdateHealthGolem(gHealth, MAX_GHEALTH);
			return;
		}
		for(int i = 0; i < MAX_GHEALTH; i++)
		{
			if(i < gHealth)
			{
				golemHealthIcons[i].SetActive(true);
			}
			else
			{
				golemHealthIcons[i].SetActive(false);
			}
		}
	}

	public void JoinGolem()
	{
		// Each rune is worth 3 golem health, so 2 runes give 6, the full MAX_GHEALTH; the runes
		// are used up.
		gHealth = runes * 3;
		runes = 0;

		// Rotate body into golem
		transform.rotation = golem.GetComponent<GolemController>().neck.transform.rotation;

		// Enable Golem Code
		golem.GetComponent<GolemController>().PlayerJoin(playerNumber, gHealth);
		// The player is registered with its starting health before the controller is switched on.
		golem.GetComponent<GolemController>().enabled = true;
		golem.GetComponent<GolemController>().start = true;

		// Set player into Golem
		transform.SetParent(golem.GetComponent<GolemController>().neck.transform);
		// Zeroing the local position puts the character at the neck's origin, and it then follows
		// the golem.
		transform.localPosition = new Vector3(0, 0, 0);

		// Switch Camera and movement controllers
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerController>().m_Cam = GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerControllerNetwork>().m_Cam;
		// The golem's controller takes over this character's camera, and disabling the character's
		// own controllers stops its movement.
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerControllerNetwork>().enabled = false;
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().enabled = false;

		// Freeze Physics
		GetComponent<Rigidbody>().detectCollisions = false;
		// With collisions off and position frozen, physics does not move the character away from
		// the neck.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;

		// Update UI
		UpdateRunes(runes, MAX_RUNES);
		// Shows runes emptied and the golem health just granted.
		UpdateHealthGolem(gHealth, MAX_GHEALTH);

		// Set player bool
		golemInUse = true;

		// Collect rune does a check
		CollectRune(0);
	}

	public void LeaveGolem()
	{
		// Disable Golem Code
		golem.GetComponent<GolemController>().PlayerLeave();
		// The golem is told the player left before its controller is switched off.
		golem.GetComponent<GolemController>().enabled = false;

		// Set player Out of Joint
		transform.SetParent(null);
		// Prevents player from being shot at rotation
		transform.rotation = Quaternion.identity;

		// Switch Movement Controller
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.MainPlayerControllerNetwork>().enabled = true;
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().enabled = true;

		// Reset Animation
		GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacterNetwork>().anim.SetFloat("Forward", 0);

		// Reset Animation
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("Attack", false);
		// Zeroes the golem's animator parameters so the parked golem does not keep its last pose.
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetBool("OnGround", false);
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Jump", 0);
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Forward", 0);
		golem.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().anim.SetFloat("Turn", 0);

		// UnFreeze Physics
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		// Setting None and then FreezeRotation releases position while keeping rotation locked.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;       // disallow rotation

		// Reset player stats
		gHealth = 0;

		// Update UI
		UpdateHealthGolem(gHealth, MAX_GHEALTH);

		// Set player bool
		oldGolemIn = false;
		// Clearing the zone flags means the same Fire4 press cannot rejoin until OnTriggerStay
		// detects the golem again.
		golemInZone = false;
		golemInUse = false;
	}
}
