/*
 * A Layer subclass whose two empty virtual animation hooks are there for subclasses to override.
 */
namespace ScenarioEngine
{
    public class Cursor : Layer
    {
        public virtual void OnStartAnimation()
        {
        }

        public virtual void OnEndAnimation()
        {
        }
    }
}
