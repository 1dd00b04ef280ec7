/*
 * Forwards engine exceptions to the configured listener method.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class ExceptionListener : ListenerBase
	{
		public void OnException(ScenarioEngineException e) {
			Tell(listener, functionName, e);
		}
	}
}
