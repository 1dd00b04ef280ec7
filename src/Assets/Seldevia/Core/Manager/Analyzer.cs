/*
 * Logs real time between chained checkpoints: Set logs seconds since the latest mark, then adds
 * one; Back drops the latest mark but keeps the first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine{
public class Analyzer {
	private List<float> list = new List<float>();
	private string rootMemo = string.Empty;

	public Analyzer(string rootMemo){
		this.rootMemo = rootMemo;
		list.Add(Time.realtimeSinceStartup);
	}

	public Analyzer Set(string memo){
		float now = Time.realtimeSinceStartup;
		float previous = list[list.Count - 1];
		string result = (now - previous).ToString();
		int index = result.IndexOf(".");
		// Truncates to three decimals: "0.1234567" becomes "0.123".
		if(index != -1 && result.Length >= index + 4){
			result = result.Substring(0, index + 4);
		}
		Debugger.Log(result + "s: " + rootMemo + "[" + (list.Count - 1) + "] => " + memo);
		list.Add(now);
		return this;
	}

	public Analyzer Back(){
		if(1 < list.Count){
			list.RemoveAt(list.Count - 1);
		}
		return this;
	}
}
}
