/*
 * Copies of one prefab are recycled. Aquire pops a released copy or instantiates a new one, tags
 * it with this pool, activates it and runs the acquire callback. Release deactivates it, runs the
 * release callback and stacks it for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Util.Pool {
	public class PrefabPool : IPool<GameObject> {
		private GameObject prefab;
		private Action<GameObject> onAquire;
		private Action<GameObject> onRelease;
		private Stack<GameObject> released = new();

		public PrefabPool(GameObject prefab, Action<GameObject> onAquire, Action<GameObject> onRelease) {
			this.prefab = prefab;
			this.onAquire = onAquire;
			this.onRelease = onRelease;
		}

		// A released instance, else a new one; handed out active.
		public GameObject Aquire() {
			var obj = released.Count > 0 ? released.Pop() : UnityEngine.Object.Instantiate(prefab);
			// The pool is set on each hand-out so that PooledObject.Release returns the copy here,
			// which requires a PooledObject on the prefab.
			obj.GetComponent<PooledObject>().pool = this;
			obj.SetActive(true);
			onAquire?.Invoke(obj);
			return obj;
		}

		public void Release(GameObject obj) {
			obj.SetActive(false);
			onRelease?.Invoke(obj);
			released.Push(obj);
		}
	}
}
