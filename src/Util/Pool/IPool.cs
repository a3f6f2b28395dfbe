/*
 * Objects are handed out with Aquire and given back with Release.
 */
namespace Util.Pool {
	public interface IPool<T> {
		T Aquire();
		void Release(T obj);
	}
}
