/*
 * Base for components that relay data to a named method on a target GameObject via SendMessage,
 * doing nothing when either is unset.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public abstract class ListenerBase : MonoBehaviour
	{
		public string functionName;	
		public GameObject listener;
	
		protected void Tell(GameObject listener, string functionName, object data)
		{
			if (listener == null) {
				return;
			}
			
			if (string.IsNullOrEmpty (functionName)) {
				return;
			}

			listener.SendMessage (functionName, data);
		}
	}
}
