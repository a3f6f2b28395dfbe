using System;
using UnityEngine;

namespace Util {
	public static class MathUtil {
		// y1 up to x1, y2 from x2 on, and a straight line between.
		public static Func<float, float> StepFunction(float x1, float y1, float x2, float y2) {
			return x => x <= x1 ? y1 : x >= x2 ? y2 : y1 + (y2 - y1) * (x - x1) / (x2 - x1);
		}

		// True with the given probability.
		public static bool RandomBool(float probability) {
			return UnityEngine.Random.value < probability;
		}

		// The orthographic view around the camera's position.
		public static Bounds ViewBounds(this Camera camera) {
			float height = 2 * camera.orthographicSize;
			return new Bounds(camera.transform.position, new Vector2(height * camera.aspect, height));
		}
	}
}
