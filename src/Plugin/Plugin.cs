/*
 * Tag handlers keep the Actor given at construction. Subclasses must implement Do, and
 * OnSkipFinish stays empty unless overridden, as ScrollFade does.
 */
using System.Collections.Generic;
namespace ScenarioEngine.Plugin
{
public abstract class Plugin
{
    protected Actor actor;

    public Plugin(Actor actor)
    {
        this.actor = actor;
    }

    public abstract void Do(Dictionary<string, string> option, Actor.SystemOption systemOption);

    // スキップ中は何もしない（必要なプラグインだけ上書きする）
    public virtual void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
    {
    }

    public virtual void OnSkipFinish()
    {
    }
} // Plugin
} // namespace
