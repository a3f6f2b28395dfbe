// The start: it does the engine's part, building the scene and running fixed steps.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every new GameObject adds itself to Scene.objects, so BuildScene clears that list first and each
/// call starts from an empty scene.
/// </summary>
public static class Example {
	// Prefabs are inactive, out of the steps; the earth is at the view's bottom.
	public static PlatformSpawner BuildScene() {
		Scene.objects.Clear();
		// The camera is built first because its Awake sets Camera.main, which Main and the tests
		// read.
		var camera = new GameObject().AddComponent<Camera>();
		camera.orthographicSize = 5;
		// A size of 5 and an aspect of 0.6 give a view 10 high and 6 wide.
		camera.aspect = 0.6f;
		var spawner = new GameObject().AddComponent<PlatformSpawner>();
		var platform = Prefab<Platform>(new Vector2(1.2f, 0.3f));
		platform.gameObject.AddComponent<Rigidbody2D>();
		platform.oscillationRadius = platform.oscillationFrequency = 0.5f;
		// One 1.2 by 0.3 sprite serves all three looks, so the platform's size is the same in
		// every state.
		platform.normalSprite = platform.movingSprite = platform.brokenSprite = (platform.renderer as SpriteRenderer).sprite;
		platform.normalCollider = platform.gameObject.AddComponent<Collider2D>();
		platform.movingCollider = platform.gameObject.AddComponent<Collider2D>();
		platform.brokenCollider = platform.gameObject.AddComponent<Collider2D>();
		spawner.platformPrefab = platform.gameObject;
		spawner.bonusPrefab = Prefab<Bonus>(new Vector2(0.4f, 0.4f)).gameObject;
		// The earth sits at -5, the bottom edge of a view centred on 0.
		spawner.SetEarthY(-camera.orthographicSize);
		return spawner;
	}

	static T Prefab<T>(Vector2 spriteSize) where T : Component, new() {
		var prefab = new GameObject();
		prefab.SetActive(false);
		prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { size = spriteSize };
		return prefab.AddComponent<T>();
	}

	public static void Main(string[] args) {
		// The default of 8000 steps at 0.02 s each is 160 s of play.
		int steps = args.Length > 0 ? int.Parse(args[0]) : 8000;
		BuildScene();
		var camera = Camera.main;
		// The camera climbs 25 units a second.
		for (int step = 1; step <= steps; step++) {
			// At 25 units a second and 0.02 s a step, the camera rises 0.5 units per step.
			camera.transform.position += Scene.deltaTime * 25 * Vector2.up;
			Scene.Step();
			// Reports come every 800 steps, which is every 400 units of climb.
			if (step % 800 > 0) continue;
			float y = camera.transform.position.y;
			// An object counts as in view when it is active and its centre is within 5 of the
			// camera's height, so inactive prefabs and released pool copies are left out.
			var inView = Scene.objects.Where(o => o.activeSelf && Math.Abs(o.transform.position.y - y) <= camera.orthographicSize).SelectMany(o => o.components).ToList();
			var platforms = inView.OfType<Platform>().ToList();
			Console.WriteLine("height {0:F0}: {1} still, {2} moving, {3} broken platforms, {4} bonuses", y, platforms.Count(p => p.normalCollider.enabled),
				platforms.Count(p => p.movingCollider.enabled), platforms.Count(p => p.broken), inView.OfType<Bonus>().Count());
		}
	}
}
