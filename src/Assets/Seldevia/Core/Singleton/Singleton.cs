/*
 * Static access for a MonoBehaviour type: the getter finds one in the scene or adds one to a new
 * GameObject, and each Awake overwrites the cached instance.
 */
using UnityEngine;

namespace ScenarioEngine{
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T _instance;

	/** シーン上のインスタンス（Awake前でも探す。無ければ作る） */
	public static T instance {
		get {
			if(_instance == null){
				_instance = (T)FindObjectOfType(typeof(T));
			}
			if(_instance == null){
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake() {
		_instance = this as T;
	}
}
}
