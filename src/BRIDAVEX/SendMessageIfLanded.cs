/*
 * Any trigger entry plays a random clip from CarCrashSounds, plays the particle system and turns
 * on the camera controller's shake for 0.6 seconds. Leaving a collider tagged Terrain plays the
 * flying clip.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;



namespace BRIDAVEX
{
	public class SendMessageIfLanded : MonoBehaviour
	{

		public VehicleCameraController controller;
		public AudioClip weAreFlying;
		public AudioClip landing;
		public ParticleSystem pSystem;
		public AudioSource audios;
		private AudioClip randomAudioClip;

		private void Start()
		{
			audios = GetComponent<AudioSource>();
		}
		private void Update()
		{

		}



		private void OnTriggerEnter()
		{
			StartCoroutine(StartAShake());
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.tag == "Terrain")
			{
				audios.PlayOneShot(weAreFlying);
			}
		}

		private IEnumerator StartAShake()
		{
			// Integer Random.Range excludes its upper bound, so the index runs from 0 to
			// audioclips.Length - 1.
			int randomClipNumber = Random.Range(0, GetComponent<CarCrashSounds>().audioclips.Length);

			randomAudioClip = GetComponent<CarCrashSounds>().audioclips[randomClipNumber];

			audios.PlayOneShot(randomAudioClip);

			pSystem.Play();

			controller.shake = true;

			yield return new WaitForSeconds(0.6f);

			controller.shake = false;

			yield return null;
		}

	}
}
