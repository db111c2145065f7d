/*
 * Exercises online mode, where the level supplies a local and a remote network player and
 * SelectButton switches away from the local game. GoOnline joins slot 0, goes online and places
 * the two network players 1.2 apart on z, so each test starts from a known layout. The tests then
 * feed slot 0 inputs and check that only the local player reacts, along with the skins, the online
 * HUD icons, health, the slot freed on death and riding the golem.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>The online mode, through the level as the example builds it; the example brings in the network players.</summary>
public class OnlineTests : LevelTest {
	private CharacterHandlerNetwork local { get { return Get<CharacterHandlerNetwork> ("NetPlayerLocal"); } }

	private static void GoOnline () {
		// Each run of 0.05 s gives the level frames to act on the commands before it, so the mode
		// switch is done before the players are placed.
		Do ("press Jump0", "press SelectButton", "run 0.05", "put NetPlayerLocal -30 0 -30", "put NetPlayerRemote -30 0 -28.8", "run 0.05");
	}

	[Fact]
	public void SelectButtonHidesTheLocalGameAndStartsTheNetworkHud () {
		Do ("press Jump0", "press SelectButton");
		Assert.False (Shown ("Player0") || Shown ("GameHandler.startCanvas") || Shown ("GameHandler.playerViewCanvas") || Shown ("GameHandler.tempCamera"));
		Assert.True (Shown ("GameHandler.singlePlayerViewCanvas"));
		Assert.True (Get<NetworkManagerHUD> ("GameHandler.networkingObject").enabled);
		Assert.True (Shown ("NetPlayerLocal") && Shown ("NetPlayerRemote"));
	}

	[Fact]
	public void TheLocalPlayerWearsSkin0AndTheRemoteOneSkin1 () {
		GoOnline ();
		Assert.Equal ("skin0", Get<SkinnedMeshRenderer> ("NetPlayerLocal.modelForMaterial").material.name);
		Assert.Equal ("skin1", Get<SkinnedMeshRenderer> ("NetPlayerRemote.modelForMaterial").material.name);
	}

	[Fact]
	public void OnlyTheLocalPlayerMovesAttacksFor0_6sAndDoubleJumps () {
		GoOnline ();
		// Vertical0 input moves only the local player; the remote one stays at z -28.8, compared
		// to three decimal places.
		Do ("axis Vertical0 1", "run 0.5", "axis Vertical0 0");
		Assert.True (Get ("NetPlayerLocal").transform.position.z > -28);
		Assert.Equal (-28.8f, Get ("NetPlayerRemote").transform.position.z, 3);
		Do ("put NetPlayerLocal -30 0 -30", "press Fire10");
		Assert.True (Shown ("NetPlayerLocal.attackCollider") && !Shown ("NetPlayerRemote.attackCollider"));
		Assert.Equal ("standing_melee_attack_downward", Get<Animator> ("NetPlayerLocal").currentState);
		// Fire30 pressed 0.5 s into the first attack starts a second one; with 0.6 s attacks its
		// collider is still shown at 1.0 s and gone by 1.2 s, and attackTimer is back at 0.
		Do ("run 0.5", "press Fire30", "run 0.5");
		Assert.True (Shown ("NetPlayerLocal.attackCollider"));
		Do ("run 0.2");
		Assert.False (Shown ("NetPlayerLocal.attackCollider"));
		Assert.Equal (0, local.attackTimer);
		// The second Jump0, 0.2 s into the first jump, is the air jump: it sets the local body's
		// vertical velocity to exactly 6 while the remote body stays at 0.
		Do ("press Jump0", "run 0.2", "press Jump0");
		Assert.Equal (6, Get<Rigidbody> ("NetPlayerLocal").velocity.y);
		Assert.Equal (0, Get<Rigidbody> ("NetPlayerRemote").velocity.y);
	}

	[Fact]
	public void RunesHeartsAndHitsShowOnTheOnlineHudAndDeathCancelsTheSlot () {
		GoOnline ();
		Do ("put NetPlayerLocal -10 0 10", "run 0.05");
		Assert.Equal (1, local.runes);
		Assert.True (Shown ("GameHandler.runeIcons[0]"));
		// Stepping off to x -13 and back ends the trigger overlap, so the reactivated rune gets a
		// fresh enter and can be picked up again.
		Get ("Rune0").SetActive (true);
		Do ("put NetPlayerLocal -13 0 10", "run 0.05", "put NetPlayerLocal -10 0 10", "run 0.05");
		Assert.Equal (2, local.runes);
		// With the remote player 1.2 behind on z, turning its attack collider on by hand costs the
		// local player one health and hides the tenth heart icon.
		Do ("put NetPlayerLocal -30 0 -30", "put NetPlayerRemote -30 0 -31.2", "run 0.05");
		Get ("NetPlayerRemote.attackCollider").SetActive (true);
		Do ("run 0.05");
		Assert.Equal (9, local.playerHealth);
		Assert.False (Shown ("GameHandler.healthIcons[9]"));
		Get ("NetPlayerRemote.attackCollider").SetActive (false);
		// After a second the local player walks onto the heart at -10 0 14 and is healed back to
		// 10.
		Do ("run 1", "put NetPlayerLocal -10 0 14", "run 0.05");
		Assert.True (local.playerHealth == 10 && Shown ("GameHandler.healthIcons[9]"));
		// Taking the remaining 10 health is expected to free slot 0 in playersConnect.
		local.ChangeHealth (-10);
		Assert.False (Get<GameHandler> ("GameHandler").playersConnect [0]);
	}

	[Fact]
	public void WithARuneFire4RidesTheGolemWhichFirstRoarsStandingStill () {
		GoOnline ();
		// After 1 s of forward input the golem is still at z 10 to two decimals, since it roars
		// first; only the following second carries it past 12.
		Do ("put NetPlayerLocal -10 0 10", "run 0.05", "put NetPlayerLocal 10 0 12.5", "run 0.05", "press Fire40", "run 0.05");
		Assert.True (local.golemInUse);
		Assert.Equal ("mutant_roaring", Get<Animator> ("Golem").currentState);
		Do ("axis Vertical0 1", "run 1");
		Assert.Equal (10, Get ("Golem").transform.position.z, 2);
		Do ("run 1");
		Assert.True (Get ("Golem").transform.position.z > 12);
		Do ("press Fire40");
		Assert.False (local.golemInUse);
		Assert.Null (Get ("NetPlayerLocal").transform.parent);
	}
}
