/*
 * Starts a fade-in effect. It picks the FadeIn and FadeOut parent layers, suffixed by the "l"
 * option when present, and clears the fade-in parent. For op values 0 to 6 and 8 it creates a new
 * Layer holding the matching FadeIn_opN component, places it under the fade-in parent and
 * configures it in order: init, depth, colour, speed. op 7, or any value with no case, creates
 * nothing. The fade-out parent is cleared last in every case, so a fade-in replaces any fade-out.
 * Skip runs the same code, with the skip flag passed on to the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine.Plugin
{
	public class FadeIn : Plugin
	{
		private Layer parent_in;
		private Layer parent_out;
		private GameObject theShallow;

		public FadeIn(Actor actor) : base(actor) {}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			Do(option, systemOption );
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			String fader = string.Empty;

			if( option.ContainsKey("l") ) {
				parent_in  = LayerManager.GetLayer<Layer>("FadeIn"  + option["l"] );
				parent_out = LayerManager.GetLayer<Layer>("FadeOut" + option["l"] );
			}
			else {
				parent_in  = LayerManager.GetLayer<Layer>("FadeIn");
				parent_out = LayerManager.GetLayer<Layer>("FadeOut");
			}

			// The "Name" layer object is looked up once and cached.
			if( theShallow == null ) {
				theShallow = LayerManager.GetLayer<Layer>("Name").gameObject;
			}

			int op = Convert.ToInt32 (option["op"]);         //0,1,2,3,4,5,6,7
			int m  = Convert.ToInt32 (option["m"]);          //0,1
			int c  = Convert.ToInt32 (option["c"]);          //0,1,2,3,4,5
			int s  = Convert.ToInt32 (option["s"]);          //0,1

			int depth;
			// With m 0 the depth is taken from the fade-in parent's z. Otherwise it goes 10 above
			// the Name layer: z -50 gives 50 + 10 = 60.
			if (m == 0) {
				depth = -(int)parent_in.transform.localPosition.z;
			} else{
				depth = -(int)theShallow.transform.localPosition.z + 10;
			}

			parent_in.RemoveAllChildren();  

			//op0～7
			switch (op) {
			case 0:
				fader = "FadeIn_op0";
				break;
			case 1:
				fader = "FadeIn_op1";
				break;
			case 2:
				fader = "FadeIn_op2";
				break;
			case 3:
				fader = "FadeIn_op3";
				break;
			case 4:
				fader = "FadeIn_op4";
				break;
			case 5:
				fader = "FadeIn_op5";
				break;
			case 6:
				fader = "FadeIn_op6";
				break;
			case 7:
				fader = string.Empty;
				break;
			case 8:
				fader = "FadeIn_op5";
				break;
			}

			if(fader.Length > 0) {
				//------fadein instance------//
				Layer layer = Layer.CreateLayer<Layer>();

				FadeInBase fi = null;

				switch (op) {
				case 0:
					fi = layer.gameObject.AddComponent<FadeIn_op0>();
					break;
				case 1:
					fi = layer.gameObject.AddComponent<FadeIn_op1>();
					break;
				case 2:
					fi = layer.gameObject.AddComponent<FadeIn_op2>();
					break;
				case 3:
					fi = layer.gameObject.AddComponent<FadeIn_op3>();
					break;
				case 4:
					fi = layer.gameObject.AddComponent<FadeIn_op4>();
					break;
				case 5:
					fi = layer.gameObject.AddComponent<FadeIn_op5>();
					break;
				case 6:
					fi = layer.gameObject.AddComponent<FadeIn_op6>();
					break;
				// op 8 reuses the op5 component, matching the fader name chosen above.
				case 8:
					fi = layer.gameObject.AddComponent<FadeIn_op5>();
					break;
				}

				parent_in.AddChild(layer);

				ScriptsParameter.Col colnum = changeColnum(c);

				//fadein initial
				fi.InitParam(actor, Setting.width, Setting.height, systemOption.isSkipToSavePage);
				fi.SetDepth(depth);
				fi.SetColor(colnum);
				fi.SetSpeed(s);
			}

			//------out layer instance------//
			parent_out.RemoveAllChildren();

		}

		/// <summary>
		/// Maps c values 0 to 4 to white, black, red, blue and yellow; every other value gives
		/// Col.non.
		/// </summary>
		ScriptsParameter.Col changeColnum(int col)
		{

			switch (col) {
			case 0:
				return ScriptsParameter.Col.white;
			case 1:
				return ScriptsParameter.Col.black;
			case 2:
				return ScriptsParameter.Col.red;
			case 3:
				return ScriptsParameter.Col.blue;
			case 4:
				return ScriptsParameter.Col.yellow;
			default:
				//noC or other
				return ScriptsParameter.Col.non;
			}
		}
	}
}
