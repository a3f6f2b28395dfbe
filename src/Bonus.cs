using UnityEngine;
using Util.Pool;

public class Bonus : PooledObject {

	private float platformMaxY;

	// Sits on top of the platform, which carries it along.
	public void Init(GameObject platform) {
		transform.parent = platform.transform;
		transform.localPosition = (platform.GetComponent<Renderer>().bounds.extents.y + renderer.bounds.extents.y) * Vector2.up;
		platformMaxY = platform.GetComponent<Platform>().maxY;
	}

	void FixedUpdate() {
		// Released with its platform, so never on its next placement.
		var camera = Camera.main;
		if (camera.transform.position.y - camera.orthographicSize >= platformMaxY) {
			Release();
		}
	}
}
