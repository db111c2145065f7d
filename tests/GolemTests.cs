using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

/// <summary>Riding the golem, its attack and its hurt zones, through the level as the example builds it.</summary>
public class GolemTests : LevelTest {
	private CharacterHandler rider { get { return Get<CharacterHandler> ("Player0"); } }
	private GolemController golem { get { return Get<GolemController> ("Golem"); } }

	/// <summary>Player0 takes Rune0 and climbs on the golem with Fire4.</summary>
	private static void Ride () {
		StartMatch (0, 1);
		Do ("put Player0 -10 0 10", "run 0.05", "put Player0 10 0 12.5", "run 0.05", "press Fire40", "run 0.05");
	}

	[Fact]
	public void WithARuneFire4SeatsThePlayerAndTheGolemMovesOnItsAxes () {
		StartMatch (0, 1);
		Do ("put Player0 10 0 12.5", "run 0.05", "press Fire40");
		Assert.False (rider.golemInUse);
		Ride ();
		Assert.True (rider.golemInUse);
		Assert.Same (Get ("Golem.neck").transform, Get ("Player0").transform.parent);
		Assert.Equal (3, golem.health);
		Assert.Equal (0, rider.runes);
		Assert.True (Shown ("Player0.golemHealthIcons[2]") && !Shown ("Player0.golemHealthIcons[3]"));
		Assert.Same (Get ("Golem"), Get<CameraController> ("CameraRig0").charPos);
		Assert.False (Get<MainPlayerController> ("Player0").enabled);
		Do ("axis Vertical0 1", "run 0.5");
		Assert.InRange (Get ("Golem").transform.position.z, 12, 14);
		Assert.Equal (Get ("Golem.neck").transform.position, Get ("Player0").transform.position);
		Do ("run 0.1");
		Assert.True (Get ("CameraRig0").transform.localScale.x > 1.5f);
	}

	[Fact]
	public void Fire4OrAGolemAtNoHealthSetsThePlayerDownAndTheGolemStandsStill () {
		Ride ();
		// Set down in the open, with no wall to push the camera in.
		Do ("axis Vertical0 1", "run 0.2", "press Fire40", "put Player0 -40 2 -40", "run 0.5");
		Assert.False (rider.golemInUse);
		Assert.Null (Get ("Player0").transform.parent);
		Assert.True (Get<MainPlayerController> ("Player0").enabled && Shown ("Golem.triggerZone"));
		Assert.Same (Get ("Player0"), Get<CameraController> ("CameraRig0").charPos);
		Vector3 golemAt = Get ("Golem").transform.position;
		Do ("run 0.5");
		Assert.True ((golemAt - Get ("Golem").transform.position).magnitude < 0.001f);
		Assert.True (Get ("CameraRig0").transform.localScale.x < 1.1f);
		Assert.InRange (Get ("Player0").transform.position.y, -0.01f, 0.01f);

		Do ("put Player0 -13 0 10", "run 0.05", "put Player0 10 0 12.5", "run 0.05", "press Fire40", "run 0.05");
		Assert.True (rider.golemInUse);
		golem.TakeDamage (3);
		Do ("run 0.05");
		Assert.False (rider.golemInUse);
	}

	[Fact]
	public void TheGolemsAttackColliderIsLiveOnlyAtTheEndOfItsWindup () {
		Ride ();
		Do ("press Fire10");
		Assert.Equal ("mutant_jump_attack", Get<Animator> ("Golem").currentState);
		int liveFrames = 0;
		for (int frame = 0; frame < 60; frame++) {
			Level.Frame ();
			if (Shown ("Golem.attackCollider"))
				liveFrames++;
			Assert.True (frame > 36 || !Shown ("Golem.attackCollider"));
		}
		Assert.InRange (liveFrames, 2, 3);
	}

	[Fact]
	public void ASwordInBothHurtZonesCostsTheRiddenGolemOneHealthAndThenNoneFor0_7s () {
		// A swing at the golem while nobody rides it is not counted against its next rider.
		StartMatch (0, 1);
		Do ("put Player1 10 0 7.8", "press Fire11", "run 0.5", "put Player1 -30 0 -40");
		Do ("put Player0 -10 0 10", "run 0.05", "put Player0 10 0 12.5", "run 0.05", "press Fire40", "run 0.1");
		Assert.Equal (3, golem.health);
		Do ("put Player1 10 0 7.8", "press Fire11", "run 0.05");
		Assert.Equal (2, golem.health);
		GameHandler handler = Get<GameHandler> ("GameHandler");
		Assert.Equal ("golemTakeDamage", handler.noiseSources [handler.currentToPlayLocation - 1].clip.name);
		// The rest of the same swing falls in the 0.7 s that follow, and is not kept for later.
		Do ("run 1");
		Assert.Equal (2, golem.health);
	}
}
