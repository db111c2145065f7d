/*
 * Checks the lobby and a local match through the same text commands the example program uses. Each
 * test starts from a freshly built level, presses buttons whose names end in the slot number
 * (Jump0, Fire10), sets axes, places objects with put and advances time with run. It then reads
 * fields and which objects are shown. Timings are chosen against the physics step of 0.02 s and
 * the frame of about 1/60 s, so several checks fall on either side of a cooldown or window.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

/// <summary>The jobs of the lobby and the local match, each through the level as the example builds it.</summary>
public class StartTests : LevelTest {
	private GameHandler handler { get { return Get<GameHandler> ("GameHandler"); } }

	[Fact]
	public void JumpJoinsAndFire2LeavesASlotButNotWhileCreditsOrInfoAreOpen () {
		// Jump2 then Fire22 joins and then leaves slot 2, so only slot 0 stays joined.
		Do ("press Jump0", "press Jump2", "press Fire22");
		Assert.Equal (new[] { true, false, false, false }, handler.playersConnect);
		Assert.True (Shown ("GameHandler.playersConnectedUI[0]"));
		Assert.False (Shown ("GameHandler.playersConnectedUI[2]"));
		// While credits or info are open, Jump1 and Fire20 change no slot.
		Do ("press XButton", "press Jump1", "press YButton", "press Fire20");
		Assert.Equal (new[] { true, false, false, false }, handler.playersConnect);
	}

	[Fact]
	public void XOpensCreditsYOpensInfoAndBOrCancelGoBack () {
		Do ("press XButton");
		Assert.True (Shown ("GameHandler.creditsCanvas") && !Shown ("GameHandler.startCanvas"));
		Do ("press BButton");
		Assert.True (Shown ("GameHandler.startCanvas") && !Shown ("GameHandler.creditsCanvas"));
		Do ("press YButton");
		Assert.True (Shown ("GameHandler.infoCanvas") && !Shown ("GameHandler.startCanvas"));
		Do ("press Cancel");
		Assert.True (Shown ("GameHandler.startCanvas") && !Shown ("GameHandler.infoCanvas"));
	}

	[Fact]
	public void StartShowsTheJoinedPlayersAndSetsTheClockButNeedsOneJoined () {
		// With no slot joined, StartButton sets start but the start canvas stays shown.
		Do ("press StartButton");
		Assert.True (handler.start && Shown ("GameHandler.startCanvas"));
		Do ("press Jump1", "press Jump3", "press StartButton");
		Assert.True (Shown ("Player1") && Shown ("CameraRig1") && Shown ("GameHandler.playersViewports[1]"));
		Assert.False (Shown ("Player0") || Shown ("CameraRig0") || Shown ("GameHandler.tempCamera"));
		// Slots 1 and 3 joined: the empty slots 0 and 2 are marked ended, and slot 0 shows a lose
		// screen though it never played.
		Assert.Equal (new[] { true, false, true, false }, handler.playersEnd);
		Assert.True (Shown ("GameHandler.playerLoseScreen[0]") && !Shown ("GameHandler.playerWinScreen[1]"));
		// One frame after start the clock reads 7:00, so a match lasts seven minutes.
		Do ("run 0.0167");
		Assert.Equal ("7:00", handler.MatchTimer.text);
	}

	[Fact]
	public void TheClockCountsDownInMinutesAndSeconds () {
		StartMatch (0, 1);
		// Seconds are cut down to whole ones and padded to two digits: 419.5 s left shows 6:59,
		// and about 65.48 s shows 1:05.
		Do ("run 0.5");
		Assert.Equal ("6:59", handler.MatchTimer.text);
		handler.matchTimeLeft = 65.5f;
		Do ("run 0.0167");
		Assert.Equal ("1:05", handler.MatchTimer.text);
	}

	[Fact]
	public void AxesMoveAPlayerRelativeToItsCameraAndSlowerInTheSlowZone () {
		StartMatch (0, 1);
		// Mouse X0 at -1 for 0.3 s turns the camera so that Vertical0 carries the player along +x,
		// from -40 to about -37, with z unchanged.
		Do ("axis Mouse X0 -1", "run 0.3", "axis Mouse X0 0", "axis Vertical0 1", "run 0.5");
		Vector3 moved = Get ("Player0").transform.position;
		Assert.InRange (moved.x, -37.5f, -36.5f);
		Assert.InRange (moved.z, -40.1f, -39.9f);
		// From x -20, z -12 the player covers only 1.1 to 1.5 in 0.5 s, against 2.7 to 3.1 from x
		// -30 at the same z, so the slow zone lies around the first spot.
		Do ("axis Vertical0 0", "put Player0 -20 0 -12", "run 0.1", "axis Vertical0 1", "run 0.5");
		Assert.InRange (Get ("Player0").transform.position.x, -18.9f, -18.5f);
		Do ("put Player0 -30 0 -12", "run 0.5");
		Assert.InRange (Get ("Player0").transform.position.x, -27.3f, -26.9f);
	}

	[Fact]
	public void JumpJumpsFromTheGroundOnceMoreInTheAirAndAgainAfterLanding () {
		StartMatch (0, 1);
		Rigidbody body = Get<Rigidbody> ("Player0");
		// Frames of 1/60 s, physics steps of 0.02 s: a frame without a step is still on the ground.
		for (int frame = 0; frame < 6; frame++) {
			Level.Frame ();
			Assert.True (Get<ThirdPersonCharacter> ("Player0").m_IsGrounded);
		}
		// After 0.2 s the player is above 0.5; the next press in the air sets vertical velocity to
		// exactly 6, a further press 0.1 s later leaves it falling below 5, and after 2 s back on
		// the ground Jump0 gives 6 again.
		Do ("press Jump0", "run 0.2");
		Assert.True (Get ("Player0").transform.position.y > 0.5f);
		Do ("press Jump0");
		Assert.Equal (6, body.velocity.y);
		Do ("run 0.1", "press Jump0");
		Assert.True (body.velocity.y < 5);
		Do ("run 2", "press Jump0");
		Assert.Equal (6, body.velocity.y);
	}

	[Fact]
	public void ASwordHitCostsAnotherPlayerItsDamageOnceIn0_6sAndNeverItsOwner () {
		StartMatch (0, 1);
		// Player0 starts at -40 0 -40, so Player1 stands 1.2 away on z within reach; the swing
		// sound goes to source 0 and the hurt sound to source 1, the sources being used in turn.
		Do ("put Player1 -40 0 -38.8", "press Fire10");
		Assert.Equal ("standing_melee_attack_downward", Get<Animator> ("Player0").currentState);
		Assert.Equal ("swordSwing", handler.noiseSources [0].clip.name);
		Do ("run 0.05");
		Assert.True (Shown ("Player0.attackCollider"));
		Assert.Equal (9, Get<CharacterHandler> ("Player1").playerHealth);
		Assert.Equal (10, Get<CharacterHandler> ("Player0").playerHealth);
		Assert.True (Get<Animator> ("Player1").GetBool ("Hurt"));
		Assert.Equal ("takeDamage", handler.noiseSources [1].clip.name);
		Do ("run 0.4");
		Assert.False (Shown ("Player0.attackCollider"));
		// A Fire30 press inside the 0.6 s after the hit costs nothing; a Fire10 at about 0.9 s
		// costs one more health.
		Do ("press Fire30", "run 0.05");
		Assert.Equal (9, Get<CharacterHandler> ("Player1").playerHealth);
		Do ("run 0.4", "press Fire10", "run 0.05");
		Assert.Equal (8, Get<CharacterHandler> ("Player1").playerHealth);
	}

	[Fact]
	public void RunesLightTheirIconsAndAHeartHealsUpTo10 () {
		StartMatch (0, 1);
		CharacterHandler player = Get<CharacterHandler> ("Player0");
		// Walking onto Rune0 at -10 0 10 picks it up, lights the first icon and hides the rune.
		Do ("put Player0 -10 0 10", "run 0.05");
		Assert.Equal (1, player.runes);
		Assert.True (Shown ("Player0.runeIcons[0]") && !Shown ("Player0.runeIcons[1]") && !Shown ("Rune0"));
		Get ("Rune0").SetActive (true);
		Do ("put Player0 -13 0 10", "run 0.05", "put Player0 -10 0 10", "run 0.05");
		Assert.Equal (2, player.runes);
		Assert.True (Shown ("Player0.runeIcons[1]"));
		// Losing one health, then walking onto the heart at -10 0 14 after a second, restores 10
		// and hides the heart; shown again, it heals nothing past 10.
		player.ChangeHealth (-1);
		Do ("run 1", "put Player0 -10 0 14", "run 0.05");
		Assert.Equal (10, player.playerHealth);
		Assert.True (Shown ("Player0.healthIcons[9]") && !Shown ("Heart"));
		Get ("Heart").SetActive (true);
		Do ("run 0.05");
		Assert.Equal (10, player.playerHealth);
	}

	[Fact]
	public void AtNoHealthAPlayerComesBackWholeElsewhereAndItsDeathsCount () {
		StartMatch (0, 1);
		// Damage 10 kills Player1 in one hit; it comes back at full health more than 1 away
		// horizontally, with one death counted, written as text and shown as an icon.
		Get<DamageOutput> ("Player0.attackCollider").damage = 10;
		Do ("put Player1 -40 0 -38.8", "press Fire10", "run 0.1");
		Assert.Equal (10, Get<CharacterHandler> ("Player1").playerHealth);
		Assert.True (Vector3.Scale (Get ("Player1").transform.position - new Vector3 (-40, 0, -38.8f), new Vector3 (1, 0, 1)).magnitude > 1);
		Assert.Equal (1, handler.playerDeaths [1]);
		Assert.Equal ("1", handler.deaths [1].text);
		Assert.True (Shown ("GameHandler.deathIcons[1]"));
	}

	[Fact]
	public void MouseAxesTurnTheRigWithinItsPitchBandsAndFlipsInvertThem () {
		StartMatch (0, 1);
		Transform rig = Get ("CameraRig0").transform;
		// Mouse X0 at 1 for 0.1 s ends with the rig at yaw 330.
		Do ("axis Mouse X0 1", "run 0.1", "axis Mouse X0 0");
		Assert.Equal (330, rig.eulerAngles.y, 1);
		// Pitch is held to a band: two seconds pushing up stop at 300, three seconds pushing down
		// stop at 70.
		Do ("axis Mouse Y0 1", "run 2");
		Assert.Equal (300, rig.eulerAngles.x, 1);
		Do ("axis Mouse Y0 -1", "run 3", "axis Mouse Y0 0");
		Assert.Equal (70, rig.eulerAngles.x, 1);
		// After FlipHorz and FlipVert the same inputs turn the other way: yaw comes back to 0 or
		// 360, and pitch, pushed down, stays at its 70 limit.
		Do ("call CameraRig0 FlipHorz", "call CameraRig0 FlipVert", "axis Mouse X0 1", "axis Mouse Y0 1", "run 0.1");
		Assert.InRange ((rig.eulerAngles.y + 180) % 360, 179.9f, 180.1f);
		Assert.Equal (70, rig.eulerAngles.x, 1);
	}

	[Fact]
	public void AWallBehindThePlayerPullsTheCameraInUntilTheLineIsClearAndTheRigFollows () {
		StartMatch (0, 1);
		Transform rig = Get ("CameraRig0").transform;
		// A wall 3 behind the player at -40 1.5 -43 shrinks the rig's scale to 0.35 to 0.42,
		// drawing the camera in; moved away, the wall lets it grow past 0.9, and the rig's
		// position follows the player.
		Do ("put Wall -40 1.5 -43", "run 0.05");
		Assert.InRange (rig.localScale.x, 0.35f, 0.42f);
		Do ("put Wall 20 2 -20", "run 0.05");
		Assert.True (rig.localScale.x > 0.9f);
		Do ("put Player0 5 0 5", "run 0.05");
		Assert.Equal (Get ("Player0").transform.position, rig.position);
	}

	[Fact]
	public void ACrateLosesOneHealthAHitAtMostEvery0_5sThenDropsAndIsWholeAfter120s () {
		StartMatch (0, 1);
		Breakable crate = Get<Breakable> ("Crate");
		// The crate starts at 4 health; one hit leaves 3 and shows objects[3] in place of
		// objects[4], and a second hit 0.45 s after the first press is ignored, being inside 0.5
		// s.
		Do ("put Player0 0 0 18.8", "press Fire10", "run 0.1");
		Assert.Equal (3, crate.health);
		Assert.True (Shown ("Crate.objects[3]") && !Shown ("Crate.objects[4]"));
		Do ("run 0.35", "press Fire10", "run 0.1");
		Assert.Equal (3, crate.health);
		Get<DamageOutput> ("Player0.attackCollider").damage = 3;
		// With damage 3 a hit past the cooldown breaks the crate, showing the drop and objects[0];
		// 120 s later it is back at 4 with the drop hidden.
		Do ("run 0.6", "press Fire10", "run 0.1");
		Assert.True (Shown ("Crate.drop") && Shown ("Crate.objects[0]"));
		Do ("run 120");
		Assert.Equal (4, crate.health);
		Assert.True (Shown ("Crate.objects[4]") && !Shown ("Crate.drop"));
	}

	[Fact]
	public void HandleClipPlaysOnTheNextOfTenSourcesAtAPitchFrom0_9To1_1 () {
		Do ("run 0.05");
		// Eleven clips on ten sources wrap around: clip10 replaces clip0 on source 0, clip9 stays
		// on source 9, and the next source to use is 1.
		for (int i = 0; i < 11; i++)
			handler.HandleClip (new AudioClip { name = "clip" + i });
		Assert.Equal ("clip10", handler.noiseSources [0].clip.name);
		Assert.Equal ("clip9", handler.noiseSources [9].clip.name);
		Assert.All (handler.noiseSources, source => Assert.True (source.isPlaying && source.pitch >= 0.9f && source.pitch <= 1.1f));
		Assert.Equal (1, handler.currentToPlayLocation);
	}

	[Fact]
	public void TheCursorIsLockedAndHiddenEveryFrame () {
		Do ("run 0.05");
		// The cursor, unlocked and shown by hand, is locked and hidden again after one frame.
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		Do ("run 0.0167");
		Assert.Equal (CursorLockMode.Locked, Cursor.lockState);
		Assert.False (Cursor.visible);
	}

	[Fact]
	public void ShowPrintsTheObjectAndItsSimpleMembersALineEachAndAWrongLineIsOnlyReported () {
		StringWriter output = new StringWriter (), log = new StringWriter ();
		TextWriter error = Console.Error;
		// Errors go to Console.Error, redirected here: the missing object and the put with only
		// two numbers are reported, and the commands after them still run, ending with an attack.
		Console.SetError (log);
		Do ("show Nobody", "put Player0 1 2", "press Jump0", "press StartButton", "press Fire10");
		Console.SetError (error);
		Assert.Contains ("no object Nobody", log.ToString ());
		Commands.Run ("show Player0", output);
		Commands.Run ("show GameHandler", output);
		// Each printed line starts with the object name; the first gives its active states and
		// position, the rest one line per simple member as Type.member value.
		string[] lines = output.ToString ().Split ('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.All (lines, line => Assert.Matches ("^(Player0|GameHandler) ", line));
		Assert.Contains ("Player0 active True inHierarchy True position (", lines [0]);
		Assert.Contains ("Player0 Animator.currentState standing_melee_attack_downward", lines);
		Assert.Contains ("GameHandler AudioSource.clip swordSwing", lines);
		Assert.Contains ("GameHandler AudioSource.isPlaying True", lines);
	}
}
