// Stands in for the Tapjoy plugin (an offer-wall ad service): it never connects, so it raises no event.
using System;
using System.Collections.Generic;

public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	// The game declares TapjoyViewType, which this project cannot see: viewClosed takes any handler and never calls it.
	public static TapjoyViewClosed viewClosed = new TapjoyViewClosed();

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags) { }
	public static void ShowOffers() { }
	public static void SetUserID(string userId) { }
}

// `viewClosed += handler` / `-= handler` for an Action<TapjoyViewType>; the offer wall never opens, so nothing is kept.
public sealed class TapjoyViewClosed
{
	public static TapjoyViewClosed operator +(TapjoyViewClosed e, Delegate handler) { return e; }
	public static TapjoyViewClosed operator -(TapjoyViewClosed e, Delegate handler) { return e; }
}
