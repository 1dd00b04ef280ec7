/*
 * Attaches a delegate to a GameObject as a component; Exec runs it and, when oneShot is set,
 * destroys the component, while Clean removes every such component from an object.
 */
using UnityEngine;

public class LambdaCallback : MonoBehaviour {
	private System.Action callback;
	
	public bool oneShot { get; private set;}
	
	public static LambdaCallback Create(GameObject go,System.Action func,bool oneshot = true) {
		if( go == null) return null;
		LambdaCallback item = go.AddComponent<LambdaCallback>();
		item.callback = func;
		item.oneShot = oneshot;
		
		return item;
	}
	
	public static void Clean(GameObject go) {
		if( go == null) return;
		LambdaCallback[] comps = go.GetComponents<LambdaCallback>();
		
		foreach(LambdaCallback comp in comps) {
			Destroy(comp);
		}
	}
	
	/// <summary>
	/// This runs inside AddComponent, before Create assigns fields, so Create's oneshot argument
	/// overrides this default.
	/// </summary>
	void Awake() {
		oneShot = true;
	}
	
	public void Exec() {
		if(callback != null) {
			callback();
		}
		
		if(oneShot) {
			Destroy(this);
		}	
	}
	
	void OnDestroy() {
		callback = null;
	}
}
