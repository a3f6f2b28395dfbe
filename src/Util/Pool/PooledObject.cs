using UnityEngine;

namespace Util.Pool {
	public class PooledObject : MonoBehaviour {
		public IPool<GameObject> pool;

		// Hands this object back to the pool that made it.
		public void Release() {
			pool.Release(gameObject);
		}
	}
}
