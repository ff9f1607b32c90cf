// A plain stand-in for the Unity engine, which can't be had here: only what the game's scripts call,
// plus Engine, which runs a scene's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.MathF;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new(0, 0, 0);
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 forward => new(0, 0, 1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public static float Distance(Vector3 a, Vector3 b) => Sqrt((a - b).sqrMagnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	// Euler angles in degrees, 0 to 360. Like the scripts, LookRotation and TransformDirection turn about y alone.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
		public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new(Wrap(x), Wrap(y), Wrap(z)) };
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => Euler(0, Atan2(forward.x, forward.z) * 180 / PI, 0);
	}

	public class GameObject
	{
		internal readonly List<Component> components = new();
		public string name;
		public string tag;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Engine.objects.Add(this); }
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// This only sets the flag and drops the object's coroutines, unlike Unity, which also
		/// calls OnDisable and OnEnable on the scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; if (!value) Engine.running.RemoveAll(c => c.owner.gameObject == this); }
		/// <summary>
		/// A method that no script has is silently skipped here, while Unity's SendMessage reports
		/// an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value = null) { foreach (var m in components.OfType<MonoBehaviour>().ToArray()) m.Call(methodName, value); }
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 TransformDirection(Vector3 v)
		{
			var yaw = rotation.eulerAngles.y * PI / 180;
			return new(v.x * Cos(yaw) + v.z * Sin(yaw), v.y, v.z * Cos(yaw) - v.x * Sin(yaw));
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal void Call(string methodName, object value = null)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, method.GetParameters().Length > 0 ? new[] { value } : null);
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.running.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
		internal void Step()
		{
			if (!routine.MoveNext()) Engine.running.Remove(this);
			else wake = Engine.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		/// <summary>
		/// Moves at once, while Unity applies MovePosition and MoveRotation during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
	}

	public class AudioClip { public string name; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play() => PlayOneShot(clip);
		public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{name} plays {clip?.name}");
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	// A unit box around its object's position.
	public class Collider : Component { }

	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var d = direction * (1 / Sqrt(direction.sqrMagnitude));
			foreach (var c in Engine.Live<Collider>())
			{
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3; i++)
				{
					float p = c.transform.position[i] - origin[i], low = (p - 0.5f) / d[i], high = (p + 0.5f) / d[i];
					near = Max(near, Min(low, high));
					far = Min(far, Max(low, high));
				}
				if (near > 0 && near <= far) { hitInfo.collider = c; maxDistance = near; }
			}
			return hitInfo.collider != null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Random
	{
		static readonly System.Random random = new();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
		/// <summary>
		/// NextDouble stays below 1, so this never returns maxInclusive, which Unity's float Range
		/// can return.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<Coroutine> running = new();
		internal static float time;

		internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).Where(c => c != null);

		public static void Clear() { objects.Clear(); running.Clear(); time = 0; }

		public static void Frame(float seconds)
		{
			time += seconds;
			// Only velocity carries a body here, with no gravity, drag or collision, unlike
			// Unity's physics.
			foreach (var r in Live<Rigidbody>())
				r.transform.position += r.velocity * seconds;
			foreach (var o in objects.ToArray())
				foreach (var m in o.components.OfType<MonoBehaviour>().ToArray())
					if (o.activeSelf)
					{
						if (!m.started) { m.started = true; m.Call("Start"); }
						m.Call("Update");
					}
			foreach (var c in running.ToArray())
				if (running.Contains(c) && time > c.wake) c.Step();
		}
	}
}

namespace UnityEngine.UI
{
	class Graphic { }
}
