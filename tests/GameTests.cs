using System;
using System.IO;
using BRIDAVEX;
using UnityEngine;
using Xunit;

// One class, so its tests run one at a time on the stand-in's shared scene.
public class GameTests
{
	readonly StringWriter played = new();

	public GameTests()
	{
		Engine.Clear();
		Console.SetOut(played);
	}

	/// <summary>
	/// Runs frames until their float sum of 0.1f steps reaches seconds; because the sum is inexact,
	/// a multiple of 0.1 such as 1 can give one frame more or fewer than seconds / 0.1.
	/// </summary>
	static void Run(float seconds)
	{
		for (float time = 0; time < seconds; time += 0.1f)
			Engine.Frame(0.1f);
	}

	/// <summary>
	/// Builds a car at the origin with the given velocity and one waypoint object per position,
	/// then runs a 0.01 s frame so that Start and the first Update are done before the caller reads
	/// CarAI's fields.
	/// </summary>
	static CarAI Car(Vector3 velocity, params Vector3[] waypoints)
	{
		var car = new GameObject("AICar");
		var ai = car.AddComponent<CarAI>();
		ai.AICar = car.transform;
		ai.AICarR = car.AddComponent<Rigidbody>();
		ai.AICarR.velocity = velocity;
		ai.waypoints = Array.ConvertAll(waypoints, position =>
		{
			var waypoint = new GameObject("Waypoint").transform;
			waypoint.position = position;
			return waypoint;
		});
		Engine.Frame(0.01f);
		return ai;
	}

	/// <summary>
	/// Builds the car and camera as the example does, but with two crash clips, and runs one frame
	/// so that the camera has saved (0, 5, -10) as its rest point.
	/// </summary>
	static SendMessageIfLanded Landed()
	{
		var car = new GameObject("AICar");
		car.AddComponent<AudioSource>();
		car.AddComponent<CarCrashSounds>().audioclips = new[] { new AudioClip { name = "crash" }, new AudioClip { name = "crash 2" } };
		var landed = car.AddComponent<SendMessageIfLanded>();
		landed.pSystem = car.AddComponent<ParticleSystem>();
		landed.weAreFlying = new AudioClip { name = "flying" };
		var camera = new GameObject("Camera");
		camera.transform.position = new Vector3(0, 5, -10);
		landed.controller = camera.AddComponent<VehicleCameraController>();
		Engine.Frame(0.1f);
		return landed;
	}

	[Fact]
	public void CarAISteersForItsWaypointsTakesTheNextAndWraps()
	{
		var ai = Car(new Vector3(0, 0, 15), new Vector3(50, 0, 100), new Vector3(-50, 0, 100));
		Assert.Equal((1f, 1f), (ai.steer, ai.speedNow));
		// At (49.7, 0, 90) the first waypoint is 10 ahead and 0.3 aside, so the first frame is
		// expected to steer straight and the next to turn left toward the second waypoint; near
		// the second, it is expected to steer right again, back toward the first.
		ai.AICar.position = new Vector3(49.7f, 0, 90);
		Engine.Frame(0.01f);
		Assert.Equal(0f, ai.steer);
		Engine.Frame(0.01f);
		Assert.Equal(-1f, ai.steer);
		ai.AICar.position = new Vector3(-50, 0, 90);
		Engine.Frame(0.01f);
		Engine.Frame(0.01f);
		Assert.Equal(1f, ai.steer);
	}

	/// <summary>
	/// Each case gives the speed along z, the distance of the single waypoint straight ahead, and
	/// the speedNow expected after the first frame.
	/// </summary>
	[Theory]
	[InlineData(15, 40, 0.3f)]
	[InlineData(5, 40, 1)]
	[InlineData(35, 100, 0)]
	public void ThrottleFollowsDistanceAndSpeed(float speed, float distance, float speedNow)
	{
		Assert.Equal(speedNow, Car(new Vector3(0, 0, speed), new Vector3(0, 0, distance)).speedNow);
	}

	[Theory]
	[InlineData(30, 1)]
	[InlineData(25, 0)]
	public void HandbrakeOnAWaypointChangeOnlyWhenFastAndReleased(float speed, float handbrakeOn)
	{
		// The car is expected to pass the waypoint 10 ahead; the handbrake is expected on at 30
		// but not at 25, and off in both cases about 1.1 s later.
		var ai = Car(new Vector3(0, 0, speed), new Vector3(0, 0, 10), new Vector3(0, 0, 200));
		Assert.Equal(handbrakeOn, ai.handbrakeOn);
		Run(1.1f);
		Assert.Equal(0f, ai.handbrakeOn);
	}

	[Fact]
	public void EvasionForWhatStandsAheadEndsAfter3SecondsAndStartsWhenStuck()
	{
		var wall = new GameObject("Wall");
		wall.AddComponent<Collider>();
		// The wall's unit box spans 1.5 to 2.5 ahead; deactivating it drops it from Live, so only
		// the stand-still is left, and another 3.3 s at zero velocity is expected to start evasion
		// again.
		wall.transform.position = new Vector3(0, 1, 2);
		var ai = Car(Vector3.zero, new Vector3(50, 0, 100));
		Assert.Equal((-1f, 0f, 1f), (ai.steer, ai.speedNow, ai.brake));
		wall.SetActive(false);
		Run(3.2f);
		Assert.Equal((1f, 1f, 0f), (ai.steer, ai.speedNow, ai.brake));
		Run(3.3f);
		Assert.Equal((-1f, 0f, 1f), (ai.steer, ai.speedNow, ai.brake));
	}

	[Fact]
	public void AShortStopStartsNoEvasion()
	{
		// The car stops for 1 s, drives for 2.5 s, then stops for 1 s; neither stop is expected to
		// start evasion.
		var ai = Car(Vector3.zero, new Vector3(50, 0, 100));
		Run(1);
		ai.AICarR.velocity = new Vector3(0, 0, 15);
		Run(2.5f);
		ai.AICarR.velocity = Vector3.zero;
		Run(1);
		Assert.Equal(0f, ai.brake);
	}

	[Fact]
	public void GameResetterPutsTheCarBackAfter5SecondsAndAgainWhenReactivated()
	{
		var car = new GameObject("AICar");
		var body = car.AddComponent<Rigidbody>();
		var resetter = new GameObject("Resetter");
		resetter.AddComponent<AudioSource>().clip = new AudioClip { name = "reset" };
		resetter.AddComponent<GameResetter>().target = car;
		// The second pass checks that the reset happens again after reactivation: the resetter is
		// still active at 4.9 s and has deactivated itself by 5.2 s.
		for (int reset = 0; reset < 2; reset++)
		{
			body.velocity = body.angularVelocity = new Vector3(5, 0, 5);
			resetter.SetActive(true);
			Run(4.9f);
			Assert.True(resetter.activeSelf);
			Run(0.3f);
			Assert.False(resetter.activeSelf);
			Assert.True(Vector3.Distance(car.transform.position, new Vector3(-46, 3.6f, -204)) < 1e-4f);
			Assert.Equal(290f, car.transform.rotation.eulerAngles.y);
			Assert.Equal((Vector3.zero, Vector3.zero), (body.velocity, body.angularVelocity));
		}
		Assert.Contains("Resetter plays reset", played.ToString());
	}

	[Fact]
	public void CrashPlaysItsClipStartsTheParticlesAndShakesTheCameraFor600Milliseconds()
	{
		var landed = Landed();
		// With two clips, 30 crashes in a row are expected to pick the second clip at least once.
		for (int crash = 0; crash < 30; crash++)
			landed.gameObject.SendMessage("OnTriggerEnter");
		Assert.Contains("AICar plays crash 2", played.ToString());
		Assert.True(landed.pSystem.isPlaying);
		Assert.True(landed.controller.shake);
		Engine.Frame(0.1f);
		// Per-axis jitter is at most 0.1, so the camera is off rest by at most about 0.17, and
		// never by exactly 0.
		Assert.InRange(Vector3.Distance(landed.controller.transform.position, new Vector3(0, 5, -10)), 1e-6f, 0.2f);
		// This runs past the 0.6 s in the test name, after which the camera must sit exactly on
		// its rest point.
		Run(0.7f);
		Assert.False(landed.controller.shake);
		Assert.Equal(new Vector3(0, 5, -10), landed.controller.transform.position);
	}

	[Fact]
	public void LeavingTheTerrainPlaysTheFlyingClip()
	{
		var landed = Landed();
		var wall = new GameObject("Wall").AddComponent<Collider>();
		// An untagged collider is expected not to count as leaving the terrain.
		landed.gameObject.SendMessage("OnTriggerExit", wall);
		Assert.DoesNotContain("flying", played.ToString());
		wall.gameObject.tag = "Terrain";
		landed.gameObject.SendMessage("OnTriggerExit", wall);
		Assert.Contains("AICar plays flying", played.ToString());
	}
}
