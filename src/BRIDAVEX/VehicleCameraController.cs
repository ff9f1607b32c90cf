/*
 * Start saves the position as the rest point, and each Update puts the camera there, jittered by
 * up to 0.1 on each axis while shake is set.
 */
using UnityEngine;

namespace BRIDAVEX
{
	public class VehicleCameraController : MonoBehaviour
	{
		public bool shake;

		private Vector3 restPosition;

		private void Start()
		{
			restPosition = transform.position;
		}

		private void Update()
		{
			transform.position = shake ? restPosition + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)) : restPosition;
		}
	}
}
