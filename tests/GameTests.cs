/*
 * The game is driven through the engine classes: each test instance builds a fresh scene with
 * Example.BuildScene and advances it with Scene.Step. The tests check the spawner's layout,
 * platform motion and breaking, recycling below the view, a bonus riding its platform, and the
 * math helpers.
 */
using System;
using System.Linq;
using UnityEngine;
using Util;
using Util.Pool;
using Xunit;

public class GameTests {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own freshly built scene.
	/// </summary>
	PlatformSpawner spawner = Example.BuildScene();
	Camera camera = Camera.main;

	static void Step(int count) {
		while (count-- > 0) Scene.Step();
	}

	/// <summary>
	/// Each call uses a new pool with an empty stack, so it always returns a newly instantiated,
	/// active copy that belongs to none of the spawner's pools.
	/// </summary>
	Platform NewPlatform() => new PrefabPool(spawner.platformPrefab, null, null).Aquire().GetComponent<Platform>();

	/// <summary>
	/// Results are sorted by maxY so that index 0 is the lowest platform, and broken platforms are
	/// dropped.
	/// </summary>
	static Platform[] Platforms() => Scene.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<Platform>()
		.Where(p => !p.broken).OrderBy(p => p.maxY).ToArray();

	[Fact]
	public void SpawnerFillsTheViewWithGapsThatFollowTheHeight() {
		Step(1);
		Assert.Equal(4, Platforms().Length);
		Step(5);
		// Gaps of 0.8 to 1 from the earth at -5, up to the first past the view's top plus two radii.
		var centers = new[] { -5f }.Concat(Platforms().Select(p => (p.maxY + p.minY) / 2)).ToArray();
		for (int i = 1; i < centers.Length; i++) Assert.InRange(centers[i] - centers[i - 1], 0.8f - 1e-4f, 1 + 1e-4f);
		// The view's top is 0 + 5, so 6 must lie between the last two centres.
		Assert.InRange(camera.ViewBounds().max.y + 1, centers[^2], centers.Last());
		// The 3.02 bound is half the view's width, 10 × 0.6 / 2 = 3, plus slack, and each edge
		// adds half the sprite's width, 0.6.
		Assert.All(Platforms(), p => Assert.True(Math.Abs(p.transform.position.x) + p.renderer.bounds.extents.x < 3.02f));
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	[InlineData(true, true)]
	public void MovingPlatformFollowsASineOfItsRadiusAndFrequency(bool horizontal, bool vertical) {
		var platform = NewPlatform();
		platform.Init(0, horizontal, vertical, 0);
		var start = platform.transform.position;
		// One cycle at 0.5 Hz, 2 s.
		var path = Enumerable.Range(0, 100).Select(i => { Scene.Step(); return platform.transform.position - start; }).ToArray();
		// A radius of 0.5 gives a peak-to-peak span of 1 on each moving axis and 0 on a still one.
		Assert.Equal(horizontal ? 1 : 0, path.Max(p => p.x) - path.Min(p => p.x), 0.05);
		Assert.Equal(vertical ? 1 : 0, path.Max(p => p.y) - path.Min(p => p.y), 0.05);
		// After one full cycle the platform is back near its start.
		Assert.True(Math.Abs(path.Last().x) + Math.Abs(path.Last().y) < 0.01);
		if (horizontal && vertical) Assert.All(path, p => Assert.Equal(p.x, p.y, 1e-4));
	}

	[Fact]
	public void BrokenPlatformStandsStillUntilItFalls() {
		var platform = NewPlatform();
		platform.InitBroken(0);
		Step(50);
		Assert.Equal(0, platform.rigidbody2D.velocity.y);
		platform.StartBreakAnimation();
		Step(50);
		// Fifty steps of 0.02 s are 1 s of gravity at scale 1, so the velocity is -9.81.
		Assert.Equal(-9.81f, platform.rigidbody2D.velocity.y, 3);
	}

	[Fact]
	public void PlatformBelowTheViewGoesBackToItsPoolAndIsReused() {
		Step(1);
		var platform = Platforms()[0];
		float maxY = platform.maxY;
		// Moving the camera to maxY + 5 puts the view's bottom exactly at maxY.
		camera.transform.position = new Vector2(0, maxY + 5);
		Step(1);
		Assert.False(platform.gameObject.activeSelf);
		Step(1);
		// The same object comes back on the next step with a higher maxY, which shows it was
		// reused.
		Assert.True(platform.gameObject.activeSelf && platform.maxY > maxY);
	}

	[Fact]
	public void BonusRidesItsPlatformAndIsRecycledWithIt() {
		var platform = NewPlatform();
		platform.Init(0, true, true, 1);
		var bonusPool = new PrefabPool(spawner.bonusPrefab, null, null);
		var bonus = bonusPool.Aquire().GetComponent<Bonus>();
		bonus.Init(platform.gameObject);
		Step(30);
		var offset = bonus.transform.position - platform.transform.position;
		// The expected 0.35 is the platform's half height, 0.15, plus the bonus's half height,
		// 0.2.
		Assert.True(offset.x == 0 && Math.Abs(offset.y - 0.35f) < 1e-4);
		camera.transform.position = new Vector2(0, platform.maxY + 5);
		Step(1);
		Assert.False(platform.gameObject.activeSelf || bonus.gameObject.activeSelf);
		// The released bonus is on top of the pool's stack, so the next Aquire pops it.
		Assert.Same(bonus.gameObject, bonusPool.Aquire());
	}

	[Fact]
	public void StepFunctionHoldsThenRisesInALineAndRandomBoolFollowsItsProbability() {
		var chance = MathUtil.StepFunction(100, 0, 4000, 1);
		// At 2050, 0 + 1 × (2050 − 100) / (4000 − 100) = 0.5.
		Assert.Equal(new[] { 0, 0, 0.5f, 1, 1 }, new[] { 50f, 100, 2050, 4000, 9000 }.Select(chance));
		// RandomBool(0) is always false because value is never below 0, and RandomBool(1) is
		// always true because this value stays below 1.
		Assert.All(Enumerable.Range(0, 100), i => Assert.True(!MathUtil.RandomBool(0) && MathUtil.RandomBool(1)));
	}
}
