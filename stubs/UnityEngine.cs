// A plain stand-in for the game engine, which does not run here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Scene {
		public static List<GameObject> objects = new();
		public const float deltaTime = 0.02f;

		/// <summary>
		/// Each step runs Start and then FixedUpdate on every active component, then moves each
		/// active body under gravity; no collisions are resolved, so colliders have no effect here,
		/// unlike in Unity.
		/// </summary>
		public static void Step() {
			foreach (var component in objects.SelectMany(o => o.components).ToList()) {
				if (!component.gameObject.activeSelf) continue;
				component.Send("Start");
				component.Send("FixedUpdate");
			}
			foreach (var body in objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Rigidbody2D>()) {
				body.velocity += deltaTime * body.gravityScale * new Vector2(0, -9.81f);
				body.position += deltaTime * body.velocity;
			}
		}
	}

	public class Object {
		// Fields that point at a component of the original point at the same component of the copy.
		public static GameObject Instantiate(GameObject original) {
			var copy = new GameObject();
			copy.SetActive(false);
			var copies = original.components.ToDictionary(c => c, c => (Component)c.MemberwiseClone());
			foreach (var component in copy.components = copies.Values.ToList()) {
				foreach (var field in component.GetType().GetFields()) {
					if (field.GetValue(component) is Component target) field.SetValue(component, copies.GetValueOrDefault(target, target));
				}
				component.gameObject = copy;
				component.sent = new();
			}
			copy.SetActive(original.activeSelf);
			return copy;
		}
	}

	public class GameObject : Object {
		public List<Component> components = new();
		public bool activeSelf = true;
		public Transform transform => GetComponent<Transform>();

		public GameObject() {
			Scene.objects.Add(this);
			AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			if (activeSelf) component.Send("Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value) {
			activeSelf = value;
			if (value) components.ForEach(c => c.Send("Awake"));
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal HashSet<string> sent = new();
		public Transform transform => gameObject.transform;
		public Rigidbody2D rigidbody2D => gameObject.GetComponent<Rigidbody2D>();
		public Renderer renderer => gameObject.GetComponent<Renderer>();

		// To the component's own private method; Awake and Start once.
		internal void Send(string message) {
			if (message == "FixedUpdate" || sent.Add(message)) GetType().GetMethod(message, BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, null);
		}
	}

	public class MonoBehaviour : Component {}

	public class Transform : Component {
		public Transform parent;
		public Vector2 localPosition;
		public Vector2 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1;
		public Vector2 position { get => transform.position; set => transform.position = value; }
		// The force over one fixed step.
		public void AddForce(Vector2 force) { velocity += Scene.deltaTime / mass * force; }
	}

	/// <summary>
	/// Enabled starts false in this stub, unlike Unity, where a newly added collider is enabled.
	/// </summary>
	public class Collider2D : Component { public bool enabled; }

	public abstract class Renderer : Component { public abstract Bounds bounds { get; } }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public override Bounds bounds => new Bounds(transform.position, sprite.size);
	}

	// A blank placeholder with a size.
	public class Sprite { public Vector2 size; }

	public class Camera : Component {
		public float orthographicSize, aspect;
		/// <summary>
		/// Main is the camera whose Awake ran last, with no tag check, unlike Unity, which looks
		/// for the camera tagged MainCamera.
		/// </summary>
		public static Camera main;
		void Awake() { main = this; }
	}

	public struct Bounds {
		public Vector2 extents, max;
		public Bounds(Vector2 center, Vector2 size) { extents = 0.5f * size; max = center + extents; }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static readonly Vector2 up = new(0, 1), right = new(1, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(float f, Vector2 v) => new(f * v.x, f * v.y);
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
	}

	public static class Random {
		static System.Random random = new();
		/// <summary>
		/// This gives values from 0 up to but not including 1, while Unity's value and float Range
		/// can also return their upper bound.
		/// </summary>
		public static float value => (float)random.NextDouble();
		public static float Range(float min, float max) => min + value * (max - min);
	}
}
