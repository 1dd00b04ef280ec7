/*
 * Stores the chapter number from the 'def' option in SaveData, parsed with Convert.ToInt32, both
 * in normal play and while skipping.
 */
using System;
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class ChapterNumber : Plugin
	{
		public ChapterNumber (Actor actor) : base(actor)
		{
		}
		
		public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			Do(option, systemOption);
		}
		
		public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			int number = Convert.ToInt32(option["def"]);
			
			SaveData.SetChapter(number);
		}
	}
}
