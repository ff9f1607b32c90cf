/*
 * Drives a car around a loop of waypoints. Start seeds distance to the first waypoint. Each frame,
 * Update moves to the next waypoint once that distance is within 20, wrapping to index 0 after the
 * last. Navigate then writes throttle (speedNow), steer, brake and handbrakeOn into public fields
 * from distance, speed and the angle between velocity heading and waypoint bearing. Timed
 * coroutines share flags with Navigate: HandBrake pulses handbrakeOn, while EvasiveManeuvers and
 * HaveItFreeItself hold isEvasiveManeuver for a few seconds.
 */
using System.Collections;
using UnityEngine;

namespace BRIDAVEX{
	public class CarAI : MonoBehaviour
	{
		public Transform AICar;
		public float speedUpFar = 1.0f;
		public float speedUpClose = 0.3f;
		public float speedWPLost = 0.5f;
		public Rigidbody AICarR;

		public Transform[] waypoints;

		public float brake;
		public float steer;
		public float handbrakeOn;

		private float distance;
		public float speedNow;
		private float heading;
		private float route;
		private float plus180checkFor360;
		private int activeWP;
		private bool handbrakeused;

		private bool isEvasiveManeuver;
		private bool isCheckingStuck;

		private void Start ()
		{
			distance = Vector3.Distance (AICar.position, waypoints [0].position);
		}

		private void Update ()
		{
			// distance comes from the previous Navigate call or Start, so the waypoint switch
			// happens one frame after the car gets within 20 units.
			if (distance > 20f) {
				Navigate ();
			} else {
				if (activeWP + 1 < waypoints.Length) {
					activeWP++;
					StartCoroutine (HandBrake (1));
					Navigate ();
				} else {
					// Wrapping to the first waypoint skips the handbrake pulse used on other
					// switches.
					activeWP = 0;
					Navigate ();
				}
			}
		}

		public void Navigate ()
		{
			distance = Vector3.Distance (AICar.position, waypoints [activeWP].position);
			float velocitySqrMagnitude = AICarR.velocity.sqrMagnitude;
			brake = 0f;
			if (distance > 60f) {
				speedNow = speedUpFar;
			}
			if (distance < 60f) {
				speedNow = speedUpClose;
			}
			if (distance < 20f) {
				speedNow = 0.3f;
			}
			// Later checks override earlier ones: below squared speed 100 (speed 10), throttle is
			// full whatever the distance, and above 1000 (about 31.6) it is cut.
			if (velocitySqrMagnitude < 100f) {
				speedNow = 1f;
			}
			if (velocitySqrMagnitude > 1000f) {
				speedNow = 0f;
			}
			// Both angles are yaw in degrees from 0 to 360. For example, heading 350 and route 10
			// give plus180 = 170 after wrapping, which matches the third case and sets steer to 1.
			heading = ((velocitySqrMagnitude <= 0f) ? 0f : Quaternion.LookRotation (AICarR.velocity, Vector3.up).eulerAngles.y);
			route = Quaternion.LookRotation (waypoints [activeWP].position - AICar.position, Vector3.up).eulerAngles.y;

			plus180checkFor360 = heading + 180f;
			if (plus180checkFor360 >= 361f) {
				plus180checkFor360 -= 360f;
			}
			if (heading < 180f && route < heading && route < plus180checkFor360) {
				steer = -1f;
			}
			if (heading > 180f && route < heading && route > plus180checkFor360) {
				steer = -1f;
			}
			if (heading > 180f && route < heading && route < plus180checkFor360) {
				steer = 1f;
			}
			if (heading < 180f && route > heading && route < plus180checkFor360) {
				steer = 1f;
			}
			if (heading > 180f && route > heading && route > plus180checkFor360) {
				steer = 1f;
			}
			if (heading < 180f && route > heading && route > plus180checkFor360) {
				steer = -1f;
			}
			// A raw angle gap over 90 degrees either way sets half throttle and starts a
			// half-second handbrake pulse.
			if (route - heading > 90f || heading - route > 90f) {
				speedNow = 0.5f;
				StartCoroutine (HandBrake (0.5f));
			}
			if (route - heading > -3f && route - heading < 3f) {
				steer = 0f;
			}

			// Only when nearly stopped (speed under about 3.16), a 3-unit ray cast forward from
			// one unit up chooses between evasion and a stuck check.
			if (velocitySqrMagnitude < 10f && !isEvasiveManeuver) {
				Debug.DrawRay (AICar.position + Vector3.up, AICar.TransformDirection (Vector3.forward) * 3f);
				RaycastHit hitInfo;
				if (Physics.Raycast (AICar.position + Vector3.up, AICar.TransformDirection (Vector3.forward), out hitInfo, 3f)) {
					Debug.Log (AICar.gameObject.name + " onunde birsey var " + hitInfo.collider.name);
					StartCoroutine (EvasiveManeuvers ());
				} else {
					speedNow = 1f;
					if (!isCheckingStuck) {
						StartCoroutine (HaveItFreeItself ());
					}
				}
			}
			if (isEvasiveManeuver) {
				steer = -steer;
				speedNow = 0f;
				brake = 1f;
			}
		}

		private IEnumerator HandBrake (float duration)
		{
			// The handbrake engages only above speed about 28.3, and only if no pulse is already
			// active.
			if (AICarR.velocity.sqrMagnitude > 800f && !handbrakeused) {
				handbrakeused = true;
				handbrakeOn = 1f;
			}
			yield return new WaitForSeconds (duration);
			handbrakeOn = 0f;
			handbrakeused = false;
			yield return null;
		}

		private IEnumerator EvasiveManeuvers ()
		{
			isEvasiveManeuver = true;
			yield return new WaitForSeconds (3f);
			isEvasiveManeuver = false;
		}

		private IEnumerator HaveItFreeItself ()
		{
			isCheckingStuck = true;
			yield return new WaitForSeconds (3f);
			// If the car is still slow after 3 seconds, it evades for 3 more seconds.
			// isCheckingStuck keeps only one check running at a time.
			if (AICarR.velocity.sqrMagnitude < 10f) {
				isEvasiveManeuver = true;
			}
			yield return new WaitForSeconds (3f);
			if (isEvasiveManeuver) {
				isEvasiveManeuver = false;
			}
			isCheckingStuck = false;
		}
	}
}
