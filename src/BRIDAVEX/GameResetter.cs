/*
 * Plays this object's AudioSource, waits five seconds, then returns the target's Rigidbody to a
 * fixed position and rotation with no motion, and deactivates this object.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;


namespace BRIDAVEX
{
	public class GameResetter : MonoBehaviour
	{
		public GameObject target;

		private bool once = true;


		private void Start()
		{
			StartCoroutine(ResetTheCar());
		}


		private void Update()
		{
			if (!once)
			{
				once = true;

				StartCoroutine(ResetTheCar());
			}
		}

		private IEnumerator ResetTheCar()
		{
			GetComponent<AudioSource>().Play();

			yield return new WaitForSeconds(5f);

			// The flag stays false while this object is inactive, so the first Update after it is
			// re-enabled starts another reset, because Start does not run again.
			once = false;


			target.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, 290, 0));

			target.GetComponent<Rigidbody>().MovePosition(new Vector3(-46, 2, -204) + Vector3.up * 1.6f);

			target.GetComponent<Rigidbody>().velocity = Vector3.zero;

			target.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

			gameObject.SetActive(false);

			yield return null;
		}

	}
}
