// Stands in for the Partytrack plugin (an install and payment tracker): it sends nothing; tests read the last payment told.
public static class Partytrack
{
	public static void start(int appId, string appKey) { }
	public static string LastPayment;
	public static void sendPayment(string itemName, int itemNum, string currency, double price) { LastPayment = itemName + " " + itemNum + " " + currency + " " + price; }
}
