// Stands in for the Partytrack plugin (an install and payment tracker): it records nothing.
public static class Partytrack
{
	public static void start(int appId, string appKey) { }
	public static void sendPayment(string itemName, int itemNum, string currency, double price) { }
}
