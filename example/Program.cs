// Does the Unity engine's part on the stand-in in stubs/: builds one scene with the game's scripts and runs 10 s of it.
using System;
using BRIDAVEX;
using UnityEngine;

// Engine.Frame moves the car by velocity times the frame's seconds, which is 2.5 units per 0.1 s
// frame while the velocity stays at 25 along z.
var car = new GameObject("AICar");
var body = car.AddComponent<Rigidbody>();
body.velocity = new Vector3(0, 0, 25);
car.AddComponent<AudioSource>();
car.AddComponent<CarCrashSounds>().audioclips = new[] { new AudioClip { name = "crash" } };
var ai = car.AddComponent<CarAI>();
ai.AICar = car.transform;
ai.AICarR = body;
// The waypoints lie 50 and 100 straight ahead, then at (30, 130) off to one side.
ai.waypoints = new[] { Waypoint(0, 50), Waypoint(0, 100), Waypoint(30, 130) };
var camera = new GameObject("Camera");
// This is set before the first frame, because VehicleCameraController's Start saves it as the rest
// point.
camera.transform.position = new Vector3(0, 5, -10);
var landed = car.AddComponent<SendMessageIfLanded>();
landed.controller = camera.AddComponent<VehicleCameraController>();
landed.pSystem = car.AddComponent<ParticleSystem>();
landed.weAreFlying = new AudioClip { name = "flying" };
var resetter = new GameObject("Resetter");
resetter.AddComponent<AudioSource>().clip = new AudioClip { name = "reset" };
resetter.AddComponent<GameResetter>().target = car;
// It is tagged Terrain so that the OnTriggerExit sent with it at frame 32 counts as leaving the
// ground.
var ground = new GameObject("Ground") { tag = "Terrain" }.AddComponent<Collider>();

// 100 frames of 0.1 s run for 10 s: the crash comes at 1.7 s, leaving the ground at 3.2 s, and a
// line is printed at each whole second.
for (int frame = 1; frame <= 100; frame++)
{
	Engine.Frame(0.1f);
	if (frame == 17)
		car.SendMessage("OnTriggerEnter");
	if (frame == 32)
		car.SendMessage("OnTriggerExit", ground);
	if (frame % 10 == 0)
		Console.WriteLine($"{frame / 10} s: car at {car.transform.position}, speedNow {ai.speedNow}, steer {ai.steer}, brake {ai.brake}, handbrakeOn {ai.handbrakeOn}, camera at {camera.transform.position}, particles {landed.pSystem.isPlaying}");
}

Transform Waypoint(float x, float z)
{
	var waypoint = new GameObject("Waypoint").transform;
	waypoint.position = new Vector3(x, 0, z);
	return waypoint;
}
