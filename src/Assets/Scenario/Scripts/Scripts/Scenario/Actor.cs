/*
 * Drives a scenario script. It loads a script file through ResourceManager and turns it into a
 * token list with the Parser. Each frame the current State takes tokens off the front of that list
 * and hands them to a plugin looked up by the token's class name, with pre and post listeners run
 * around each plugin call. Pausing is counted, so every StopAnalyze needs a matching StartAnalyze
 * before tokens flow again. On start the actor can fast-forward to an autosaved page in SkipState,
 * then run OnSkipFinish callbacks in SkipEndState before settling in LoopState.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using ScenarioEngine.Plugin;

namespace ScenarioEngine {
public class Actor
{
	private class ListenerInfo
	{
		public Action<Dictionary<string, string>> callback {get; private set;}
		public bool isOnce {get; private set;}

		public ListenerInfo(Action<Dictionary<string, string>> callback, bool isOnce)
		{
			this.callback = callback;
			this.isOnce = isOnce;
		}
	}

	public struct SystemOption
	{
		/// <summary>
		/// Set while fast-forwarding to the autosaved page, and cleared when SkipEndState hands
		/// over to LoopState.
		/// </summary>
		public bool isSkipToSavePage;
	}

	private State state;
	private Parser parser;
	/// <summary>
	/// Remaining tokens of the current script; NextToken consumes them from index 0, so the list
	/// shrinks as the script runs.
	/// </summary>
	private List<Parser.Token>tokens;
	/// <summary>
	/// Listeners keyed by token class name, run before (pre) or after (post) that class's plugin; a
	/// key is removed once its list becomes empty.
	/// </summary>
	private Dictionary<string, List<ListenerInfo>> prePlugins = new Dictionary<string, List<ListenerInfo>>();
	private Dictionary<string, List<ListenerInfo>> postPlugins = new Dictionary<string, List<ListenerInfo>>();
	private Dictionary<string, Plugin.Plugin> plugins = new Dictionary<string, Plugin.Plugin>();
	/// <summary>
	/// A struct, so each plugin call receives a copy and cannot change the actor's flags through
	/// it.
	/// </summary>
	private SystemOption systemOption = new SystemOption();
	/// <summary>
	/// Only the first script loaded gets ResourceManager's top script prepended; NextScript clears
	/// this flag.
	/// </summary>
	private bool isTopScript = true;
	/// <summary>
	/// Plugins whose Skip ran during fast-forward, ordered by their latest Skip; SkipEndState
	/// drains it from the front.
	/// </summary>
	private List<Plugin.Plugin> SkipCallbackPlugins = new List<Plugin.Plugin>();
	private string currentScriptFilename = string.Empty;
	public bool isForceTextSkip {get; set;}
	public History history {get; private set;}

	public bool isStopUntilTouch {
		get {return state.isStopUntilTouch;}
	}
	
	public bool isSkip {
		// Also reports skipping until the first script has been parsed.
		get {return state.isSkip || !isInitialized;}
	}

	public bool mute {
		get {
			return BGMPlayer.mute;
		}
		
		set {
			BGMPlayer.mute = value;
			SEPlayer.mute = value;
		}
	}
	
	public bool isInitialized { get; private set; }
	
	public bool isForceStopSkip {get; set;}
	
	/// <summary>
	/// Must run before Update: it installs a LoopState, applies text settings and begins loading
	/// the first script, and SetFirstScript may then replace the LoopState with a SkipState.
	/// </summary>
	public void Start(Parser parser) 
	{
		this.parser = parser;
		
		isInitialized = false;
		
		state = new LoopState(this);
		
		systemOption.isSkipToSavePage = false;
		
		Character.Reserve(Setting.text.reserveCount);
		Character.alphanumeric = Setting.text.alphanumeric;
		Character.isAlphanumericHalf = Setting.text.isAlphanumericHalf;
		
		SetCurrentState();
		SetFirstScript();
	}

	/// <summary>
	/// When ResourceManager has a page, the autosave is overwritten with the first script and that
	/// page. An existing autosave then wins over the first script; with page 3, a SkipState
	/// fast-forwards until SaveData.pageOnSkip reaches 3.
	/// </summary>
	private void SetFirstScript()
	{
		string scriptFilename = string.Empty;

		if (ResourceManager.HasPage()) {
			SaveData.autosave.script = ResourceManager.GetFirstScriptFilename();
			SaveData.autosave.page = ResourceManager.GetPage();
		}
		
		if (SaveData.HasAutosaveScript()) {
			scriptFilename = SaveData.autosave.script;
			
			if (SaveData.autosave.page > 1) {
				state = new SkipState(this, SaveData.autosave.page);
				SaveData.isSkip = true;
				systemOption.isSkipToSavePage = true;
			}
		} else {
			scriptFilename = ResourceManager.GetFirstScriptFilename();
		}
		
		NextScript(scriptFilename);	
	}
	
	public void NextScript(string scriptFilename)
	{
		// Holds the state paused while the file loads; the load callback releases it with
		// StartAnalyze after parsing and recording the script and its first page text.
		StopAnalyze();
		currentScriptFilename = scriptFilename;

		ResourceManager.LoadScript(scriptFilename, script => {
			string TopScript = string.Empty;
			if (isTopScript) {
				isTopScript = false;
				TopScript += ResourceManager.GetTopScript();
			}
			
			// The top script is placed before the file text so its commands run first.
			tokens = parser.Analyze(TopScript + script);
			SaveData.SetScript(scriptFilename, GetNextPageString());

			isInitialized = true;
			StartAnalyze();
		});
	}
	
	public void SetCurrentState()
	{
		Setting.TextSet textSet = Setting.textSet["def"];
		LayerManager.SetCurrentNameLayer(textSet.nameLayer);
		LayerManager.SetCurrentTextLayer(textSet.textLayer);
		
		StateController.nameColor = Setting.color.First().Value;
		StateController.textColor = Setting.color.First().Value;
	}
	
	public void StartAnalyze()
	{
		state.Start();
	}
	
	public void StartAnalyzeWithTouch()
	{
		state.StartWithTouch();
	}

	public void Update()
	{
		state.Update();
	}

	/// <summary>
	/// Adds one to the state's pause count; only a matching StartAnalyze resumes.
	/// </summary>
	public void StopAnalyze()
	{
		state.Stop();
	}
	
	public void StopAnalyzeUntilTouch()
	{
		// Uses a separate touch counter, released only by StartAnalyzeWithTouch.
		state.StopUntilTouch();
	}
	
	public void StartSkip()
	{
		state.Stop();
	}
	
	public void StopSkip()
	{
		state.Stop();
	}
	
	public Parser.Token NextToken()
	{
		// The list must not be empty when this is called.
		Parser.Token token = tokens[0];
		tokens.RemoveAt(0);
		
		return token;
	}

	/// <summary>
	/// Peeks without consuming: returns the tokens before the first one of the given class, or all
	/// remaining tokens if none matches.
	/// </summary>
	public List<Parser.Token> GetNextTokensUntilTargetCommand(string className)
	{
		List<Parser.Token> results = new List<Parser.Token>();

		foreach (Parser.Token token in tokens) {
			if (token.className.Equals(className)) {
			 	break;
			}
			results.Add(token);
		}
		
		return results;
	}
	
	// include target command
	public List<Parser.Token> GetNextTokensUntilTargetCommandWithChange(string className)
	{
		// Consumes the tokens, so the state will not run them; it also stops after an End token.
		List<Parser.Token> results = new List<Parser.Token>();
		
		while(true) {
			Parser.Token token = NextToken();
			results.Add(token);
			
			if (token.className.Equals(className)) {
			 	break;
			}
			
			if (token.type == Parser.TokenType.End) {
				break;
			}
		}
		
		return results;
	}	
	public void InsertTokensNext(List<Parser.Token> tokens)
	{
		// The given tokens run next, ahead of the remaining ones; a new list is built.
		this.tokens = tokens.Concat(this.tokens).ToList();
	}
	
	public string GetNextTextString()
	{
		foreach (Parser.Token token in tokens) {
			if (token.className == "Text") {
				return token.option["def"];
			}
		}

		return string.Empty;	
	}
	
	/// <summary>
	/// Reads without consuming: Text options are joined and a LineBreak becomes a newline, up to
	/// the first PageClear. For Text "A", LineBreak, Text "B", PageClear, Text "C", the result is
	/// "A\nB".
	/// </summary>
	public string GetNextPageString()
	{
		StringBuilder page = new StringBuilder();
		
		foreach (Parser.Token token in tokens) {
				if (token.className == "Text") {
					page.Append(token.option["def"]);
				} else if (token.className == "LineBreak") {
					page.Append("\n");
				} else if (token.className == "PageClear") {
					break;
				}
			}
		
		return page.ToString();
	}
	
	public void StartWaitLoop(float time)
	{
		StopAnalyze();
		// The delayed StartAnalyze balances the StopAnalyze above.
		Utility.Delay(time, () => StartAnalyze());
	}
	
	public List<AudioSource> GetSounds()
	{
		Layer rootLayer = LayerManager.GetRootLayer();
		AudioSource[] sounds = rootLayer.GetComponentsInChildren<AudioSource>();
		
		return sounds.ToList();
	}
	
	/// <summary>
	/// Keeps each plugin once; adding it again moves it to the end.
	/// </summary>
	public void AddSkipCallback(Plugin.Plugin plugin)
	{
		if (SkipCallbackPlugins.Contains(plugin)) {
			SkipCallbackPlugins.Remove(plugin);
		}
		
		SkipCallbackPlugins.Add(plugin);
	}
	
	public void RegisterPrePlugin(string pluginName, Action<Dictionary<string, string>> callback)
	{
		// The overloads without isOnce register one-shot listeners.
		RegisterPlugin(prePlugins, pluginName, callback, true);
	}

	public void RegisterPostPlugin(string pluginName, Action<Dictionary<string, string>> callback)
	{
		RegisterPlugin(postPlugins, pluginName, callback, true);
	}
	
	public void RegisterPrePlugin(string pluginName, Action<Dictionary<string, string>> callback, bool isOnce)
	{
		RegisterPlugin(prePlugins, pluginName, callback, isOnce);
	}

	public void RegisterPostPlugin(string pluginName, Action<Dictionary<string, string>> callback, bool isOnce)
	{
		RegisterPlugin(postPlugins, pluginName, callback, isOnce);
	}

	private void RegisterPlugin(Dictionary<string, List<ListenerInfo>> listeners, 
								  string pluginName, 
	                              Action<Dictionary<string, string>> callback,
	                              bool isOnce)
	{
		if (!listeners.ContainsKey(pluginName)) {
			listeners[pluginName] = new List<ListenerInfo>();
		}
		listeners[pluginName].Add(new ListenerInfo(callback, isOnce));
	}
	
	public bool RemovePrePlugin(string pluginName, Action<Dictionary<string, string>> callback)
	{
		return RemovePlugin(prePlugins, pluginName, callback);
	}
	
	public bool RemovePostPlugin(string pluginName, Action<Dictionary<string, string>> callback)
	{
		return RemovePlugin(postPlugins, pluginName, callback);
	}
	
	/// <summary>
	/// Removes only the first entry with an equal delegate and returns at once, so the foreach
	/// never continues over the changed list.
	/// </summary>
	private bool RemovePlugin(Dictionary<string, List<ListenerInfo>> listeners, 
	                            string pluginName, 
	                            Action<Dictionary<string, string>> callback)
	{
		if (!listeners.ContainsKey(pluginName)) {
			return false;
		}
			
		foreach (ListenerInfo item in listeners[pluginName]) {
			if (item.callback == callback) {

				listeners[pluginName].Remove(item);
				if (listeners[pluginName].Count == 0) {
					listeners.Remove(pluginName);
				}
				
				return true;
			}
		}
		
		return false;
	}

	private void DoPrePlugin(string pluginName, Dictionary<string, string>option)
	{
		DoPlugin(prePlugins, pluginName, option);
	}
	
	private void DoPostPlugin(string pluginName, Dictionary<string, string>option)
	{	
		DoPlugin(postPlugins, pluginName, option);
	}
	
	private void DoPlugin(Dictionary<string, List<ListenerInfo>> listeners,
	                        string pluginName,
	                        Dictionary<string, string>option)
	{
		if (!listeners.ContainsKey(pluginName)) {
			return;
		}

		List<ListenerInfo> list = listeners[pluginName];
		int i = 0;
		
		// Listeners get the token's own option dictionary. A one-shot entry is removed and i stays
		// put, so the next entry shifts into place: [once A, keep B] runs A, removes it, then runs
		// B at index 0.
		while(i < list.Count) {
			ListenerInfo info = list[i];
			info.callback(option);
			
			if (info.isOnce) {
				list.Remove(info);
			} else {
				i ++;
			}
		}
	
		if (listeners.ContainsKey(pluginName) && listeners[pluginName].Count == 0) {
			listeners.Remove(pluginName);
		}
	}

	/// <summary>
	/// Each class name gets one plugin from PluginFactory, reused for every later token of that
	/// class; a null plugin is reported through Debugger.Exception.
	/// </summary>
	private Plugin.Plugin GetPlugin(Parser.Token token)
	{
		if (!plugins.ContainsKey(token.className)) {
			Plugin.Plugin plugin = PluginFactory.Create(token.className, this);
			plugins.Add(token.className, plugin);
		}
		
		Plugin.Plugin resultPlugin = plugins[token.className];
		
		if (resultPlugin == null) {	Debugger.Exception("plugin is not defined");
		}
		
		return resultPlugin;
	}
	
	public string getCurrentScriptFilename()
	{
		return currentScriptFilename;
	}
	
	/// <summary>
	/// count holds nested StopAnalyze pauses and touchCount holds touch pauses, and _Update runs
	/// only when both are zero. Start and StartWithTouch never take a counter below zero.
	/// </summary>
	abstract private class State
	{
		protected Actor actor;

		protected int count;
		protected int touchCount;
		
		public State(Actor actor)
		{
			this.actor = actor;
		}
		
		public bool isStop { get {return count > 0 || touchCount > 0;}}
		public bool isStopUntilTouch {get {return touchCount > 0;}}
		public virtual bool isSkip { get {return true;}}

		public void Update()
		{
			if (count == 0 && touchCount == 0) {
				_Update();
			}
		}

		public void Start()
		{
			count -= 1;
			if (count < 0) {
				count = 0;
			}
		}
		
		public void StartWithTouch()
		{
			touchCount -= 1;
			if (touchCount < 0) {
				touchCount = 0;
			}	
		}
		
		public void Stop()
		{
			count += 1;
		}
		
		public void StopUntilTouch()
		{
			touchCount += 1;
		}
		
		protected virtual void _Update()
		{
		}	
	}
	
	/// <summary>
	/// Fast-forwards by calling Skip instead of Do on each plugin, until SaveData.pageOnSkip
	/// reaches skipPage or isForceStopSkip is set.
	/// </summary>
	private class SkipState : State
	{
		private int skipPage;
		private Analyzer analyzer = new Analyzer("SkipState");
		
		public SkipState(Actor actor, int skipPage) : base(actor)
		{
			this.skipPage = skipPage;
			Debugger.Log("SkipState");
		}
		
		protected override void _Update()
		{
			while(!isStop) {
				Parser.Token token = actor.NextToken();
				
				if (token.type == Parser.TokenType.End) {
					Debugger.Log("token end.");
					// The end of the tokens waits for a touch, so the loop never reads past the
					// list.
					StopUntilTouch();
					return;
				}
				
				Plugin.Plugin plugin = actor.GetPlugin(token);
				actor.DoPrePlugin(token.className, token.option);
				Debugger.Log("Skip plugin [" + token.className + "]", token.option);
				plugin.Skip(token.option, actor.systemOption);
				actor.AddSkipCallback(plugin);
				actor.DoPostPlugin(token.className, token.option);

				if (skipPage <= SaveData.pageOnSkip || actor.isForceStopSkip) {					
					actor.isForceStopSkip = false;
					actor.state = new SkipEndState(actor);
					analyzer.Set("finish!");
					// The new state has fresh counters, but this loop's own counters still allow
					// running, so break is needed to leave it.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Calls OnSkipFinish once per pass, so a plugin that pauses the actor holds back the remaining
	/// callbacks until it resumes.
	/// </summary>
	private class SkipEndState : State
	{
		private Analyzer analyzer = new Analyzer("SkipEndState");
		
		public SkipEndState(Actor actor) : base(actor)
		{
			Debugger.Log("SkipEndState");
		}
		
		protected override void _Update()
		{
			while(!isStop) {
				if (actor.SkipCallbackPlugins.Count != 0) {
					Plugin.Plugin plugin = actor.SkipCallbackPlugins[0];
					Debugger.Log("callback on finished skip", plugin);
					actor.SkipCallbackPlugins.RemoveAt(0);
					plugin.OnSkipFinish();
				}
				
				if (actor.SkipCallbackPlugins.Count == 0) { 
					// Stopping keeps later frames from running this state while the delayed switch
					// to LoopState is pending.
					Stop();
					Utility.Delay(() => {
						actor.state = new LoopState(actor);
						actor.systemOption.isSkipToSavePage = false;
						SaveData.isSkip = false;
						});
					analyzer.Set("finish!");
					break;
				}
			}
		}
	}
	
	private class LoopState : State
	{
		public LoopState(Actor actor) : base(actor)
		{
			Debugger.Log("LoopState");
		}

		public override bool isSkip { get {return false;}}
		
		protected override void _Update()
		{
			// isStop is re-checked after every token, so a plugin that calls StopAnalyze halts the
			// loop at once.
			while(!isStop) {
				Parser.Token token = actor.NextToken();

				if (token.type == Parser.TokenType.End) {
					Debugger.Log("token end.");
					StopUntilTouch();
					return;
				}
				
				Plugin.Plugin plugin = actor.GetPlugin(token);
				actor.DoPrePlugin(token.className, token.option);
				Debugger.Log("Do plugin [" + token.className + "]", token.option);
				plugin.Do(token.option, actor.systemOption);
				actor.DoPostPlugin(token.className, token.option);		
			}
		}
	}
}
} // end of namesapce
