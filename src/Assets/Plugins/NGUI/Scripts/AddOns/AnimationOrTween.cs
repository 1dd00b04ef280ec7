using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Which events will trigger the tween animation
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Unity saves enum fields as their integer value, so add new triggers only at the end;
		/// inserting or reordering shifts every saved choice.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse
	}

	/// <summary>
	/// Direction that the tweeners play in
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are negatives of each other and Toggle is zero, so the sign alone
		/// gives the direction; keep these values fixed.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with the collider before the tween starts
	/// </summary>
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// What to do with the collider once the tween finishes
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same -1 and 1 as Direction's Reverse and Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
