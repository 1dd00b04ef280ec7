/*
 * Forwards the updated save-data string to the configured listener method.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class SaveDataListener : ListenerBase
	{
		public void OnSaveDataUpdate(string saveDataJsonString)
		{
			Tell(listener, functionName, saveDataJsonString);
		}
	}
}
