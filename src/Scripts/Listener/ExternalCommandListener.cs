/*
 * Forwards external command parameters, as a string dictionary, to the configured listener method.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
	public class ExternalCommandListener : ListenerBase
	{
		public void OnExternalCommand(Dictionary<string, string> commandName)
		{
			Tell(listener, functionName, commandName);
		}
	}
}
