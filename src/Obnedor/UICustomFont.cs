/*
 * Maps single characters to sprite names in an atlas for UICustomFontLabel. Awake checks the
 * pairs, cutting longer entries to their first character and logging an error for empty ones.
 */
using System;
using UnityEngine;

[AddComponentMenu("Obnedor/NGUIExtends/UICustomFont")]
public class UICustomFont : MonoBehaviour
{
	[SerializeField]
	private CustomFontPair[] pairs = null;
	public UIAtlas atlas = null;

	/// <summary>
	/// New pool sprites in UICustomFontLabel also start with this sprite; it is null when there are
	/// no pairs.
	/// </summary>
	public string defaultSpriteName { get { return pairs.Length > 0 ? pairs[0].spriteName : null; } }

	[Serializable]
	public class CustomFontPair
	{
		[SerializeField]
		public string character = null;
		[SerializeField]
		public string spriteName = null;
	}

	void Awake()
	{
		CollectPair();
	}

	bool CompareCharAndString(char c ,string str)
	{
		if (string.IsNullOrEmpty(str))return false;

		return c == str[0];
	}

	/// <summary>
	/// A linear scan in which the first matching pair wins among duplicates; returns null when none
	/// matches.
	/// </summary>
	public string GetSpriteName(char c)
	{
		foreach(CustomFontPair pair in pairs){
			if(CompareCharAndString(c, pair.character)){
				return pair.spriteName;
			}
		}
		
		return null;
	}

	public void CollectPair()
	{
		for(int i = 0; i < pairs.Length; ++i){
			if (pairs[i].character.Length > 1) {
				Debug.LogError(string.Format("UICustomFont({0}) Character Not 1 char (index:{1})",gameObject.name, i));
				pairs[i].character = pairs[i].character.Substring(0,1);
				continue;
			}
			if (pairs[i].character.Length <= 0) {
				Debug.LogError(string.Format("UICustomFont({0}) Character Not Set",gameObject.name));
				continue;
			}
		}
		
	}
}
