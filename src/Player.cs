using UnityEngine;

public class Player : MonoBehaviour {
	// The height of a jump in world units, below the view's height of 10.
	public const float jumpHeight = 4f;
}
