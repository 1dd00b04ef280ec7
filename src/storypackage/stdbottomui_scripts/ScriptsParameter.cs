/*
 * Maps Col values to colours. GetColor indexes ColTable by the enum's integer value, so the table
 * order must match white = 0 onward, and non returns fully transparent black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine
{
	public class ScriptsParameter {
		// index番をいじると他の所が壊れます。
		public enum Col {
			non=-1,		// 無し
			white=0,	// 白
			black,		// 黒
			red,		// 赤
			blue,		// 青
			yellow,		// 黄色
		};

		private List<Color> ColTable;
		private Array ColArr;

		public ScriptsParameter ( ) {
			ColTable = new List<Color>();
			ColTable.Add(new Color(1.0f,1.0f,1.0f,1.0f));		// 白
			ColTable.Add(new Color(0,0,0,1.0f));				// 黒
			ColTable.Add(new Color(1.0f,0,0,1.0f));				// 赤
			ColTable.Add(new Color(0,0,1.0f,1.0f));				// 青
			ColTable.Add(new Color(1.0f,1.0f,0,1.0f));			// 黄色
			ColArr = Enum.GetValues(typeof(Col));
		}

		public Color GetColor ( Col col ) {
			if( col == Col.non ) return new Color(0,0,0,0);
			var c = ColTable[(int)col];
			return new Color(c.r,c.g,c.b,c.a);
		}
		
		public Col getColFromName( string col ) {
			foreach( Col c in ColArr)
				if(col.CompareTo(c.ToString())==0) return c;
			return Col.non;
		}
	}
}
