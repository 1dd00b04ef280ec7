/*
 * Turns a plugin name string into a new plugin instance bound to the given Actor. The string
 * constants are the names that Create accepts. Create compares the name against them in a switch
 * and builds the matching class, passing the actor to its constructor. An unrecognised name is
 * logged and gives null, so callers have to handle a null plugin. To add a plugin, add a constant
 * and a matching case.
 */
using UnityEngine;
using ScenarioEngine.Plugin;


namespace ScenarioEngine {
  public class PluginFactory {

    /// <summary>
    /// These constants are also the case labels in Create, so each value must be unique, because C#
    /// rejects duplicate case labels at compile time. Most values are the same as the name of the
    /// class they produce, but not all of them (see MISSION).
    /// </summary>
    public const string TEXT = "Text";
    public const string SET_IMAGE = "SetImage";
    public const string ERASE_IMAGE = "EraseImage";
    public const string PAGE_CLEAR = "PageClear";
    public const string AUTO_SAVE = "AutoSave";
    public const string TOUCH_CONTROLLER = "TouchController";
    public const string LINE_BREAK = "LineBreak";
    public const string NEXT_SCRIPT = "NextScript";
    public const string SELECTION = "Selection";
    public const string FLAG_CHECKER = "FlagChecker";
    public const string FLAG_CONTROLLER = "FlagController";
    public const string FLAG_ELSE = "FlagElse";
    public const string FLAG_END = "FlagEnd";
    public const string CHAPTER_CONTROLLER = "ChapterController";
    public const string WAIT = "Wait";
    public const string FADE_OUT = "FadeOut";
    public const string FADE_IN = "FadeIn";
    public const string CROSS_FADE = "CrossFade";
    public const string SCROLL_FADE = "ScrollFade";
    public const string START_EFFECT = "StartEffect";
    public const string FINISH_EFFECT = "FinishEffect";
    public const string MULTI_TEXT = "MultiText";
    public const string TEXT_COLOR = "TextColor";
    public const string SET_NAME = "SetName";
    public const string TEXT_POSITION = "TextPosition";
    public const string TEXT_SET = "TextSet";
    public const string CHAPTER_NUMBER = "ChapterNumber";
    public const string PARAGRAPH_NUMBER = "ParagraphNumber";
    public const string FILENAME_FLAG = "FilenameFlag";
    public const string SAVE = "Save";
    public const string BGM = "BGM";
    public const string SE = "SE";
    public const string EPISODE_LINK = "EpisodeLink";    
    public const string EXTERNAL_COMMAND = "ExternalCommand";
    public const string SET_IMAGE_LIST = "SetImageList";
    public const string GOTO_LABEL = "GotoLabel";
    public const string FOG = "Fog";
    public const string END = "End";
    public const string MISSION = "Mission";

    /// <summary>
    /// Builds a fresh instance on every call and caches nothing, so two calls with the same name
    /// give two separate plugins that share only the actor. Matching is exact and case-sensitive:
    /// "text" does not match TEXT. A null className matches no case and reaches the log-and-null
    /// path below.
    /// </summary>
    public static Plugin.Plugin Create(string className, Actor actor) {
      switch (className) {
        // Each case returns straight away, so the order of the cases makes no difference to the
        // result.
        case PluginFactory.TEXT: {
          return new Text(actor);
        }
        case PluginFactory.SET_IMAGE: {
          return new SetImage(actor);
        }
        case PluginFactory.ERASE_IMAGE: {
          return new EraseImage(actor);
        }
        case PluginFactory.PAGE_CLEAR: {
          return new PageClear(actor);
        }
        case PluginFactory.AUTO_SAVE: {
          return new AutoSave(actor);
        }
        case PluginFactory.TOUCH_CONTROLLER: {
          return new TouchController(actor);
        }
        case PluginFactory.LINE_BREAK: {
          return new LineBreak(actor);
        }
        case PluginFactory.NEXT_SCRIPT: {
          return new NextScript(actor);
        }
        case PluginFactory.SELECTION: {
          // This is the only case that writes its type qualified with the Plugin namespace; the
          // other cases use the bare class name.
          return new Plugin.Selection(actor);
        }
        case PluginFactory.FLAG_CHECKER: {
          return new FlagChecker(actor);
        }
        case PluginFactory.FLAG_CONTROLLER: {
          return new FlagController(actor);
        }
        case PluginFactory.FLAG_ELSE: {
          return new FlagElse(actor);
        }
        case PluginFactory.FLAG_END: {
          return new FlagEnd(actor);
        }
        case PluginFactory.CHAPTER_CONTROLLER: {
          return new ChapterController(actor);
        }
        case PluginFactory.WAIT: {
          return new Wait(actor);
        }
        case PluginFactory.FADE_OUT: {
          return new FadeOut(actor);
        }
        case PluginFactory.FADE_IN: {
          return new FadeIn(actor);
        }
        case PluginFactory.CROSS_FADE: {
          return new CrossFade(actor);
        }
        case PluginFactory.SCROLL_FADE: {
          return new ScrollFade(actor);
        }
        case PluginFactory.START_EFFECT: {
          return new StartEffect(actor);
        }
        case PluginFactory.FINISH_EFFECT: {
          return new FinishEffect(actor);
        }
        case PluginFactory.MULTI_TEXT: {
          return new MultiText(actor);
        }
        case PluginFactory.TEXT_COLOR: {
          return new TextColor(actor);
        }
        case PluginFactory.SET_NAME: {
          return new SetName(actor);
        }
        case PluginFactory.TEXT_POSITION: {
          return new TextPosition(actor);
        }
        case PluginFactory.TEXT_SET: {
          return new TextSet(actor);
        }
        case PluginFactory.CHAPTER_NUMBER: {
          return new ChapterNumber(actor);
        }
        case PluginFactory.PARAGRAPH_NUMBER: {
          return new ParagraphNumber(actor);
        }
        case PluginFactory.FILENAME_FLAG: {
          return new FilenameFlag(actor);
        }
        // Cases do not have to follow the order of the constants above: BGM and SE come before
        // SAVE here, the reverse of the declaration order.
        case PluginFactory.BGM: {
          return new BGM(actor);
        }
        case PluginFactory.SE: {
          return new SE(actor);
        }
        case PluginFactory.SAVE: {
          return new Save(actor);
        }
        case PluginFactory.EPISODE_LINK: {
          return new EpisodeLink(actor);
        }
        case PluginFactory.EXTERNAL_COMMAND: {
          return new ExternalCommand(actor);
        }
        case PluginFactory.SET_IMAGE_LIST: {
          return new SetImageList(actor);
        }
        case PluginFactory.GOTO_LABEL: {
          return new GotoLabel(actor);
        }
        case PluginFactory.FOG: {
          return new Fog(actor);
        }
        case PluginFactory.END: {
          return new End(actor);
        }
        // The name "Mission" produces a MissionController, so the constant's value and the class
        // name differ here.
        case PluginFactory.MISSION: {
          return new MissionController(actor);
        }
      }
      // Reached only when no case matched. The name is logged and null is returned rather than an
      // exception thrown, so the caller decides what an unknown plugin means.
      Debugger.Log("undefined plugin created. name is", className);
      return null;
    }
  }
}
