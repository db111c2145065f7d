using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The level, built in code as the game's scene would hold it, from the public fields that the scripts
/// read. An object that fills another's field is named OWNER.field, or OWNER.field[i] in an array.
/// </summary>
public static class Level {
	public const float FrameTime = 1f / 60;
	public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject> ();
	private static bool networkPlayersIn;

	public static void Build () {
		Engine.Reset ();
		objects.Clear ();
		networkPlayersIn = false;
		Random.InitState (1);

		GameObject handlerObject = Make ("GameHandler");
		handlerObject.AddComponent<AudioSource> ();
		handlerObject.AddComponent<LockCursor> ();
		GameHandler handler = handlerObject.AddComponent<GameHandler> ();
		handler.start = true;
		handler.playersConnect = new bool[4];
		handler.startCanvas = Make ("GameHandler.startCanvas");
		handler.creditsCanvas = Make ("GameHandler.creditsCanvas", active: false);
		handler.infoCanvas = Make ("GameHandler.infoCanvas", active: false);
		handler.playerViewCanvas = Make ("GameHandler.playerViewCanvas", active: false);
		handler.singlePlayerViewCanvas = Make ("GameHandler.singlePlayerViewCanvas", active: false);
		handler.MatchTimer = Make ("GameHandler.MatchTimer", handler.playerViewCanvas).AddComponent<Text> ();
		handler.playersViewports = Icons ("GameHandler.playersViewports", 4, handler.playerViewCanvas);
		handler.playerLoseScreen = Icons ("GameHandler.playerLoseScreen", 4, handler.playerViewCanvas);
		handler.playerWinScreen = Icons ("GameHandler.playerWinScreen", 4, handler.playerViewCanvas);
		handler.deaths = Icons ("GameHandler.deaths", 4, handler.playerViewCanvas, true).Select (o => o.AddComponent<Text> ()).ToArray ();
		handler.deathIcons = Icons ("GameHandler.deathIcons", 4, handler.playerViewCanvas);
		handler.playersConnectedUI = Icons ("GameHandler.playersConnectedUI", 4, handler.startCanvas);
		handler.runeIcons = Icons ("GameHandler.runeIcons", 2, handler.singlePlayerViewCanvas);
		handler.healthIcons = Icons ("GameHandler.healthIcons", 10, handler.singlePlayerViewCanvas);
		handler.golemHealthIcons = Icons ("GameHandler.golemHealthIcons", 6, handler.singlePlayerViewCanvas);
		handler.tempCamera = Make ("GameHandler.tempCamera");
		handler.tempCamera.AddComponent<Camera> ();
		handler.networkingObject = Make ("GameHandler.networkingObject");
		handler.networkingObject.AddComponent<NetworkManagerHUD> ().enabled = false;

		handler.players = new GameObject[4];
		handler.playersCameras = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			string name = "Player" + i;
			GameObject player = handler.players [i] = Body (name, new Vector3 (4 * i - 6, 0, 0), false);
			GameObject rig = handler.playersCameras [i] = Rig ("CameraRig" + i, i, player);
			MainPlayerController controller = player.AddComponent<MainPlayerController> ();
			controller.playerNumber = i;
			controller.m_Cam = objects ["CameraRig" + i + ".Camera"].transform;
			CharacterHandler character = player.AddComponent<CharacterHandler> ();
			character.playerNumber = i;
			character.cameraHolder = rig;
			character.attackCollider = objects [name + ".attackCollider"];
			character.runeIcons = Icons (name + ".runeIcons", 2, handler.playersViewports [i]);
			character.healthIcons = Icons (name + ".healthIcons", 10, handler.playersViewports [i]);
			character.golemHealthIcons = Icons (name + ".golemHealthIcons", 6, handler.playersViewports [i]);
			character.swordSwing = Asset<AudioClip> ("swordSwing");
			character.takeDamage = Asset<AudioClip> ("takeDamage");
		}

		GameObject golem = Make ("Golem", null, new Vector3 (10, 0, 10), true, "Golem");
		golem.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
		Box (golem, new Vector3 (0, 1.5f, 0), new Vector3 (2, 3, 2));
		Animate (golem, State ("mutant_roaring", "Start", 1.5f), State ("mutant_jump_attack", "Attack", 0.7f));
		Feet ("Golem", 1.8f);
		golem.AddComponent<ThirdPersonCharacter> ().enabled = false;
		golem.AddComponent<MainPlayerController> ().enabled = false;
		GolemController golemController = golem.AddComponent<GolemController> ();
		golemController.neck = Make ("Golem.neck", golem, new Vector3 (0, 3, 0));
		golemController.triggerZone = Make ("Golem.triggerZone", golem, Vector3.zero, true, "GolemTrigger");
		Box (golemController.triggerZone, new Vector3 (0, 1.5f, 0), new Vector3 (6, 3, 6), true);
		golemController.attackCollider = Sword ("Golem", new Vector3 (0, 1, 2), new Vector3 (3, 2, 2));
		golemController.hitableZones = Icons ("Golem.hitableZones", 2, golem, true);
		for (int i = 0; i < 2; i++) {
			golemController.hitableZones [i].transform.localPosition = new Vector3 (1.2f * i - 0.6f, 2, 0);
			Box (golemController.hitableZones [i], Vector3.zero, new Vector3 (1.2f, 2, 2.4f), true);
			golemController.hitableZones [i].AddComponent<HurtZone> ().ignoreCollider = golemController.attackCollider;
		}
		golemController.golemWake = Asset<AudioClip> ("golemWake");
		golemController.golemStomp = Asset<AudioClip> ("golemStomp");
		golemController.takeDamage = Asset<AudioClip> ("golemTakeDamage");

		GameObject crate = Make ("Crate", null, new Vector3 (0, 0, 20));
		Box (crate, new Vector3 (0, 0.5f, 0), Vector3.one);
		Breakable breakable = crate.AddComponent<Breakable> ();
		breakable.objects = Icons ("Crate.objects", 5, crate);
		breakable.objects [4].SetActive (true);
		breakable.drop = Make ("Crate.drop", crate, Vector3.zero, false);

		Box (Make ("Rune0", null, new Vector3 (-10, 1, 10), true, "RuneTrigger"), Vector3.zero, Vector3.one, true);
		Box (Make ("Rune1", null, new Vector3 (-13, 1, 10), true, "RuneTrigger"), Vector3.zero, Vector3.one, true);
		Box (Make ("Heart", null, new Vector3 (-10, 1, 14), true, "HeartTrigger"), Vector3.zero, Vector3.one, true);
		Box (Make ("SlowZone", null, new Vector3 (-20, 1.5f, -10), true, "Slow"), Vector3.zero, new Vector3 (6, 1, 6), true);
		// The ground's top is at y 0, under the whole spawn area (x -48.5 to 51, z -88 to 47).
		Box (Make ("Ground", null, new Vector3 (0, -0.5f, -20)), Vector3.zero, new Vector3 (130, 1, 160));
		Box (Make ("Wall", null, new Vector3 (20, 2, -20)), Vector3.zero, new Vector3 (8, 4, 1));

		GameObject local = Body ("NetPlayerLocal", new Vector3 (-6, 0, -10), true);
		Rig ("NetCameraRig", 0, local);
		NetworkPlayer (local);
		NetworkPlayer (Body ("NetPlayerRemote", new Vector3 (-2, 0, -10), true));
	}

	/// <summary>
	/// Runs one frame; then, doing the network manager's part, brings in the two network players once
	/// online play has begun.
	/// </summary>
	public static void Frame () {
		Engine.Frame (FrameTime);
		if (!networkPlayersIn && objects ["GameHandler.networkingObject"].GetComponent<NetworkManagerHUD> ().enabled) {
			networkPlayersIn = true;
			objects ["NetPlayerLocal"].GetComponent<NetworkIdentity> ().isLocalPlayer = true;
			foreach (string name in new[] { "NetPlayerLocal", "NetPlayerRemote", "NetCameraRig" })
				objects [name].SetActive (true);
		}
	}

	/// <summary>What a local and a network player share: body, animator, feet, sword and character.</summary>
	private static GameObject Body (string name, Vector3 at, bool network) {
		GameObject body = Make (name, null, at, false, "Player");
		body.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
		Box (body, new Vector3 (0, 1, 0), new Vector3 (1, 2, 1));
		Animate (body, State ("standing_melee_attack_downward", "Attack", 0.4f));
		Feet (name, 0.8f);
		Sword (name, new Vector3 (0, 1, 1), new Vector3 (1, 1, 1.2f));
		if (network)
			body.AddComponent<ThirdPersonCharacterNetwork> ();
		else
			body.AddComponent<ThirdPersonCharacter> ();
		return body;
	}

	private static void NetworkPlayer (GameObject player) {
		string name = player.name;
		player.AddComponent<NetworkIdentity> ();
		player.AddComponent<MainPlayerControllerNetwork> ().m_Cam = objects ["NetCameraRig.Camera"].transform;
		CharacterHandlerNetwork character = player.AddComponent<CharacterHandlerNetwork> ();
		character.attackCollider = objects [name + ".attackCollider"];
		character.colorsSkins = new[] { Asset<Material> ("skin0"), Asset<Material> ("skin1") };
		character.glowColors = new[] { Asset<Material> ("glow0"), Asset<Material> ("glow1") };
		character.modelForMaterial = Make (name + ".modelForMaterial", player);
		character.modelForMaterial.AddComponent<SkinnedMeshRenderer> ();
		character.glowModel1 = Make (name + ".glowModel1", player);
		character.glowModel2 = Make (name + ".glowModel2", player);
		character.glowModel3 = Make (name + ".glowModel3", player);
		foreach (GameObject glow in new[] { character.glowModel1, character.glowModel2, character.glowModel3 })
			glow.AddComponent<MeshRenderer> ();
	}

	/// <summary>A camera rig: CameraController on the pivot, and a Camera behind and above it.</summary>
	private static GameObject Rig (string name, int playerNumber, GameObject follow) {
		GameObject rig = Make (name, null, follow.transform.position, false);
		CameraController controller = rig.AddComponent<CameraController> ();
		controller.playerNumber = playerNumber;
		controller.charPos = follow;
		GameObject camera = Make (name + ".Camera", rig, new Vector3 (0, 3, -6));
		camera.AddComponent<Camera> ();
		camera.AddComponent<CameraIn> ();
		return rig;
	}

	private static void Feet (string owner, float width) {
		GameObject feet = Make (owner + ".GroundTrigger", objects [owner]);
		Box (feet, Vector3.zero, new Vector3 (width, 0.4f, width), true);
		feet.AddComponent<GroundTrigger> ();
	}

	private static GameObject Sword (string owner, Vector3 at, Vector3 size) {
		GameObject sword = Make (owner + ".attackCollider", objects [owner], at, false, "AttackCollider");
		Box (sword, Vector3.zero, size, true);
		sword.AddComponent<DamageOutput> ();
		return sword;
	}

	private static GameObject Make (string name, GameObject parent = null, Vector3 at = default, bool active = true, string tag = "Untagged") {
		GameObject made = new GameObject (name);
		made.tag = tag;
		made.SetActive (active);
		if (parent != null)
			made.transform.SetParent (parent.transform);
		made.transform.localPosition = at;
		objects [name] = made;
		return made;
	}

	private static GameObject[] Icons (string field, int count, GameObject parent, bool shown = false) {
		return Enumerable.Range (0, count).Select (i => Make (field + "[" + i + "]", parent, Vector3.zero, shown)).ToArray ();
	}

	private static void Box (GameObject owner, Vector3 center, Vector3 size, bool trigger = false) {
		Collider box = owner.AddComponent<Collider> ();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	private static void Animate (GameObject owner, params AnimatorState[] states) {
		owner.AddComponent<Animator> ().states = states;
	}

	private static AnimatorState State (string name, string parameter, float length) {
		return new AnimatorState { name = name, parameter = parameter, length = length };
	}

	/// <summary>Art is a blank placeholder: a named, empty asset.</summary>
	private static T Asset<T> (string name) where T : Object, new() {
		return new T { name = name };
	}
}
