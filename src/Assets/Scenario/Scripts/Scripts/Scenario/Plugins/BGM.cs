/*
 * Starts or stops background music: a sourceCommand containing '/' stops it, otherwise the 'def'
 * file plays, with a DURATION fade when a 'fade' option exists. While skipping, only the latest
 * options are kept, and they are replayed in OnSkipFinish.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin {
public class BGM : Plugin {
	public const float DURATION = 2.0f;
	private Dictionary<string, string> skipBGM = new Dictionary<string, string>();
	
	public BGM (Actor actor) : base(actor)
	{
	}
	
	public override void Skip (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		skipBGM = option;
	}

	public override void OnSkipFinish ()
	{
		Do(skipBGM, new Actor.SystemOption());
	}
	
	public override void Do (Dictionary<string, string> option, Actor.SystemOption systemOption)
	{
		bool isFading = option.ContainsKey("fade");
		
		if (option["sourceCommand"].Contains("/")) {
			if (isFading) {
				BGMPlayer.Stop(DURATION);
			} else {
				BGMPlayer.Stop();
			}
		} else {
			string fileName = option["def"];
			
			if (isFading) {
				BGMPlayer.Play(fileName, DURATION);
			} else {
				BGMPlayer.Play(fileName);
			}
		}
	}
}
} // end of namesapce
