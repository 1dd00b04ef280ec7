/*
 * A Text command whose styling depends on whether the episode in "id" is open. Open means the key
 * "episode_"+id exists in the system save flags; its value is never checked. Open episodes get the
 * text and underline colour, and others get the background colour. The changes are written into
 * the caller's option dictionary before normal Text handling runs.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
	public class EpisodeLink : Text
	{
		public const string BACK_COLOR = "255,255,0,200";
		public const string TEXT_COLOR = "0,100,255";

		public EpisodeLink (Actor actor) : base(actor) {}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			if( IsOpen(option) ) {
				option[COLOR]     = TEXT_COLOR;
				option[UNDERLINE] = TEXT_COLOR;
			} else {
				option[BACKGROUND] = BACK_COLOR;
			}

			base.Skip(option, systemOption);
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption) {
			if( IsOpen(option) ) {
				option[COLOR]     = TEXT_COLOR;
				option[UNDERLINE] = TEXT_COLOR;
			} else {
				option[BACKGROUND] = BACK_COLOR;
			}

			base.Do(option, systemOption);
		}

		public static bool IsOpen(Dictionary<string, string> option) {
			return IsOpen(option["id"]);
		}

		public static bool IsOpen(string episodeNumber) {
			var name = GetFlagName(episodeNumber);
			return SaveData.system.flags.ContainsKey(name);
		}
		
		public static void SetFlag(string episodeNumber) {
			var name = GetFlagName(episodeNumber);
			// Writes "1" and saves at once, so the episode stays open across sessions.
			SaveData.system.flags[name] = "1";
			SaveData.Save();
		}

		private static string GetFlagName(string episodeNumber) {
			return "episode_" + episodeNumber;
		}
	}
}
