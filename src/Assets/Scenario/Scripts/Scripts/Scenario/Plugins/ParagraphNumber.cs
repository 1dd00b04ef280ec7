/*
 * Stores def, parsed with Convert.ToInt32, as the paragraph number in SaveData, on play and on
 * skip alike, so skipping keeps it current.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class ParagraphNumber : Plugin
	{
		public ParagraphNumber (Actor actor) : base(actor)
		{
		}
		
		public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			Do(option, systemOption);
		}
		
		public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			SaveData.SetParagraph(Convert.ToInt32(option["def"]));
		}
	}
}
