/*
 * Attaches a string key-value store to a GameObject; GetObject reuses the component already there
 * or adds one.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor{
public class ParameterStacker : MonoBehaviour {
		
	public static ParameterStacker GetObject(GameObject go)
	{
		ParameterStacker pstack = getCompo(go);
		if (pstack == null) {
			return go.AddComponent<ParameterStacker>();
		}
		return pstack;
	}
	public static ParameterStacker getCompo(GameObject go)
	{
		return go.GetComponent<ParameterStacker>(); 
	}

	void Awake () {
		strings = new Dictionary<string, string>();
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetString( string key, string val )
	{
		// Overwrites any earlier value for the same key.
		strings[ key ] = val;
	}

	/// <summary>
	/// Returns true only when the key exists and CompareTo finds the stored value equal; a missing
	/// key or a null val gives false.
	/// </summary>
	public bool isEqualValue( string key, string val )
	{
		if( strings.ContainsKey( key ) )
		{
			if( strings[key].CompareTo(val) == 0 )
			{
				return true;
			}
			return false;
		}
		return false;
	}

	Dictionary<string, string>		strings;
}
}
