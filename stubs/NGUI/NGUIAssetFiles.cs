// Stands in for the NGUI wiring Unity keeps in scene/prefab files: reads EventDelegate lists given as [{"target":path,"method":name}].
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

static class NGUIAssetFiles
{
	// Runs when the Stubs assembly loads, so the hook is in place before any scene file is read.
#pragma warning disable CA2255
	[ModuleInitializer]
	internal static void Register () { AssetFiles.Converters.Add(Convert); }
#pragma warning restore CA2255

	// null: not an NGUI field, the loader goes on with its own rules.
	static object Convert (System.Type type, JsonElement json, System.Func<string, GameObject> find)
	{
		if (type == typeof(EventDelegate)) return json.ValueKind == JsonValueKind.Object ? Read(json, find) : new EventDelegate();
		if (type != typeof(List<EventDelegate>)) return null;
		List<EventDelegate> list = new List<EventDelegate>();
		if (json.ValueKind == JsonValueKind.Array)
			foreach (JsonElement e in json.EnumerateArray()) list.Add(Read(e, find));
		else if (json.ValueKind == JsonValueKind.Object) list.Add(Read(json, find));
		return list;
	}

	static EventDelegate Read (JsonElement e, System.Func<string, GameObject> find)
	{
		JsonElement v;
		string path = e.TryGetProperty("target", out v) ? v.GetString() : null;
		string method = e.TryGetProperty("method", out v) ? v.GetString() : null;
		GameObject go = path != null ? find(path) : null;
		if (go == null) Debug.LogError("EventDelegate: no object at " + path);
		EventDelegate del = new EventDelegate(go, method);
		if (e.TryGetProperty("oneShot", out v) && v.ValueKind == JsonValueKind.True) del.oneShot = true;
		return del;
	}
}
