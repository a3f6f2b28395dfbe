/*
 * Keeps platforms generated just above the camera. Each physics step it pulls platforms from a
 * pool and stacks them upward from lastY, which SetEarthY seeds and each spawn advances. Spacing,
 * and the odds of oscillation, broken extras and bonuses, each come from a StepFunction of the
 * current height.
 */
using UnityEngine;
using System;
using Util;
using Util.Pool;

public class PlatformSpawner : MonoBehaviour {
	public GameObject platformPrefab;
	public GameObject bonusPrefab;

	private IPool<GameObject> platformPool;
	private IPool<GameObject> bonusPool;
	private float lastY;
	private Camera cam;
	private float oscillationRadius;

	private static readonly Func<float, float> MinInterval =
		MathUtil.StepFunction (20, Player.jumpHeight / 5f, 2500, Player.jumpHeight * 2 / 5f);
	private static readonly Func<float, float> MaxInterval =
		MathUtil.StepFunction (20, Player.jumpHeight / 4f, 1500, Player.jumpHeight * 4 / 5f);
	private static readonly Func<float, float> BrokenPlatformProbability = 
		MathUtil.StepFunction (10, 0.1f, 3000, 0.8f);
	private static readonly Func<float, float> HOscillationProbability = 
		MathUtil.StepFunction (40, 0.005f, 2500, 0.8f);
	/// <summary>
	/// Vertical oscillation reuses the horizontal odds, but each axis is rolled separately when
	/// Init is called.
	/// </summary>
	private static readonly Func<float, float> VOscillationProbability = 
		HOscillationProbability;
	private static readonly Func<float, float> ComplexOscillationProbability =
		MathUtil.StepFunction (100, 0.0f, 4000, 1f);
	private static readonly Func<float, float> BonusProbability =
		MathUtil.StepFunction (10, 0.04f, 2500, 0.08f);

	// Use this for initialization
	void Start () {
		cam = Camera.main;
		platformPool = new PrefabPool(platformPrefab, p => {}, null);
		bonusPool = new PrefabPool(bonusPrefab, null, null);
		// Read from the prefab so the spawn margin matches the platforms' own amplitude.
		oscillationRadius = platformPrefab.GetComponent<Platform>().oscillationRadius;
	}

	public void SetEarthY(float y) {
		lastY = y;
	}

	void FixedUpdate() {
		var cameraRect = cam.ViewBounds ();
		var topY = cameraRect.max.y;
		// The pre-decrement allows at most four spawns per step: the values 4, 3, 2 and 1 pass,
		// and 0 stops the loop.
		int spawnCount = 5;
		// Spawning continues until lastY lies at least two oscillation radii above the top of the
		// view.
		while (topY > lastY - 2 * oscillationRadius && --spawnCount > 0) {
			var instance = platformPool.Aquire();

			float intervalBetweenNextPlatform = UnityEngine.Random.Range (MinInterval(lastY), MaxInterval(lastY));
			lastY += intervalBetweenNextPlatform;

			var platform = instance.GetComponent<Platform>();
			float phaseShift;
			float platformProbability = UnityEngine.Random.value;
			if (platformProbability < ComplexOscillationProbability(lastY)) {
				phaseShift = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
			} else {
				// Otherwise the shift is 0 or π, which keeps two-axis motion on a straight
				// diagonal.
				phaseShift = MathUtil.RandomBool(0.5f)? Mathf.PI : 0;
			}
			platform.Init (lastY, 
			               MathUtil.RandomBool(HOscillationProbability (lastY)), 
			               MathUtil.RandomBool(VOscillationProbability (lastY)),
			               phaseShift);

			if(MathUtil.RandomBool(BonusProbability(lastY))) {
				var bonus = bonusPool.Aquire().GetComponent<Bonus>();
				bonus.Init(instance);
			}

			if(MathUtil.RandomBool(BrokenPlatformProbability(lastY))) {
				var brokenPlatformObj = platformPool.Aquire();
				var brokenPlatform = brokenPlatformObj.GetComponent<Platform>();
				// The broken extra is placed at a random height between the previous lastY and the
				// new one.
				brokenPlatform.InitBroken(lastY - UnityEngine.Random.value * intervalBetweenNextPlatform);
			}
		}
	}
}
