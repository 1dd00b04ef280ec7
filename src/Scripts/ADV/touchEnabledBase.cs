using UnityEngine;

/// <summary>
/// Base for UI parts whose touch can be switched on and off; both hooks do nothing unless
/// overridden.
/// </summary>
public abstract class touchEnabledBase :MonoBehaviour
{
    public virtual void touchEnabled()
    {
    }
    public virtual void touchDisabled()
	{
	}

}
