/*
 * Plays a sound effect through CommonManager's seManager when the chosen pointer trigger occurs
 * while enabled. With no clip assigned, it loads Sound/SE/se0 from Resources on first use and
 * keeps it in audioClip.
 */
using UnityEngine;
using Obnedor;

/// <summary>
/// Add a play sound event to the speficied game object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Sound2")]
public class UIButtonSound2 : MonoBehaviour
{
	public AudioClip audioClip;

	/// <summary>
	/// Define when the message should be sent.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
//------------------------------------
	public Trigger trigger = Trigger.OnClick;

	void OnHover (bool isOver)
	{
		if (!enabled) return;
		// OnMouseOver fires on entering and OnMouseOut on leaving; the other triggers ignore
		// hover.
		if ((isOver && trigger == Trigger.OnMouseOver) ||
		   (!isOver && trigger == Trigger.OnMouseOut))
		{
			// If the load finds nothing, audioClip stays null, so the load is tried again on every
			// trigger.
			if ( audioClip == null )	audioClip = Resources.Load("Sound/SE/se0") as AudioClip;
			CommonManager cm=CommonManager.GetInstance();
			cm.seManager.PlayOneShot(audioClip);
		}
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) ||
		   (!isPressed && trigger == Trigger.OnRelease))
		{
			if ( audioClip == null )	audioClip = Resources.Load("Sound/SE/se0") as AudioClip;
			
			CommonManager cm=CommonManager.GetInstance();
			cm.seManager.PlayOneShot(audioClip);
		}
	}

	void OnClick ()
	{
		if ( enabled && trigger == Trigger.OnClick){
			if ( audioClip == null )	audioClip = Resources.Load("Sound/SE/se0") as AudioClip;
			
			CommonManager cm=CommonManager.GetInstance();
			cm.seManager.PlayOneShot(audioClip);
		}
	}

//------------------------------------
}
