/*
 * Only holds the crash clips, which are set from outside.
 */
using UnityEngine;

namespace BRIDAVEX
{
	public class CarCrashSounds : MonoBehaviour
	{
		public AudioClip[] audioclips;
	}
}
