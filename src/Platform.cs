/*
 * Drives one pooled platform. Init or InitBroken swaps in the matching sprite and collider.
 * InitPosition then places the platform at a random horizontal spot at the given height and seeds
 * its velocity for harmonic motion. FixedUpdate keeps that motion going with a spring force toward
 * centerPosition, and releases the platform once the camera's bottom edge reaches its top extent
 * maxY. Broken platforms get no spring force and fall once StartBreakAnimation turns gravity on.
 */
using UnityEngine;
using Util.Pool;

public class Platform : PooledObject {

	public float oscillationRadius;
	public float oscillationFrequency;
	public Sprite normalSprite;
	public Sprite movingSprite;
	public Sprite brokenSprite;
	public Collider2D normalCollider;
	public Collider2D movingCollider;
	public Collider2D brokenCollider;

	public float maxY;
	public float minY;
	private Vector2 centerPosition;
	private float omega;
	private float coefficient;

	public bool broken { get; private set; }

	private Camera camera;

	/// <summary>
	/// The sprite must be set before InitPosition, because placement reads renderer.bounds of the
	/// current sprite.
	/// </summary>
	public void Init(float centerY, bool hOscillation, bool vOscillation, float phaseShift) {
		if (hOscillation || vOscillation) {
			SetComponents(movingSprite, movingCollider);
		} else {
			SetComponents(normalSprite, normalCollider);
		}
		InitPosition(centerY, hOscillation, vOscillation, phaseShift);
		broken = false;
	}

	public void InitBroken(float centerY) {
		SetComponents(brokenSprite, brokenCollider);
		InitPosition(centerY, false, false, 0f);
		broken = true;
	}

	public void StartBreakAnimation() {
		rigidbody2D.gravityScale = 1f;
	}

	private void InitPosition(float centerY, bool hOscillation, bool vOscillation, float phaseShift) {
		float hAmplitude = hOscillation ? oscillationRadius : 0;
		float vAmplitude = vOscillation ? oscillationRadius : 0;
		// Half the visible width, less the horizontal amplitude and the platform's half width, so
		// an oscillating platform stays fully inside the view.
		float width = camera.orthographicSize * camera.aspect - hAmplitude - renderer.bounds.extents.x;
		centerPosition = centerY * Vector2.up + Random.Range(-1f, 1f) * width * Vector2.right;

		float angle = Random.Range (0, 2f * Mathf.PI);
		float angle2 = angle + phaseShift;
		float x = hAmplitude * Mathf.Sin(angle);
		// Starting at A·sin(θ) with velocity A·ω·cos(θ) puts the body on a harmonic orbit of the
		// spring force, so it swings with amplitude A. When both axes move, a phase shift of 0 or
		// π gives straight diagonal motion, and other shifts give an ellipse.
		float vx = hAmplitude * omega * Mathf.Cos(angle);
		float y = vAmplitude * Mathf.Sin(angle2);
		float vy = vAmplitude * omega * Mathf.Cos(angle2);
		Vector2 offset = new Vector2(x, y);
		transform.position = centerPosition + offset;
		gameObject.SetActive(true);
		rigidbody2D.velocity = new Vector2(vx, vy);
		rigidbody2D.gravityScale = 0.0f;
		// maxY and minY bound the whole vertical sweep, including the vertical amplitude.
		maxY = centerY + renderer.bounds.extents.y + vAmplitude;
		minY = centerY - renderer.bounds.extents.y - vAmplitude;
	}

	private void SetComponents(Sprite sprite, Collider2D collider) {
		DeactivateColliders();
		collider.enabled = true;
		(renderer as SpriteRenderer).sprite = sprite;
	}

	private void DeactivateColliders() {
		normalCollider.enabled = false;
		movingCollider.enabled = false;
		brokenCollider.enabled = false;
	}

	// Use this for initialization
	void Awake() {
		omega = 2 * Mathf.PI * oscillationFrequency;
		// Hooke spring constant -m*omega^2, pulling toward centerPosition; it is fixed in Awake, so
		// later changes to the frequency or mass have no effect.
		coefficient = - omega * omega * rigidbody2D.mass;
		camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update() {
		
	}

	void FixedUpdate() {
		if (!broken) {
			Vector2 offset = rigidbody2D.position - centerPosition;
			rigidbody2D.AddForce (coefficient * offset);
		}

		float bottomY = camera.transform.position.y - camera.orthographicSize;
		if(bottomY >= maxY) {
			Release();
		}
	}
}
