// Stands in for the game server's shop table (also the store catalogue of the MobaFramework billing stand-in).
using System.Collections.Generic;

namespace GameServer
{
	public class Product
	{
		public string ItemId, ProductId, LinkItemId, Title, Description, Price;
		public int Wing, Crystal, Display, Jpy;
	}

	public static class Shop
	{
		const string P = "google.jp.co.sundenshi.orepri.zh.";

		static Product Item(string id, string suffix, int wing, int crystal, int display, int jpy, string price, string title, string desc, string link = null)
		{
			return new Product { ItemId = id, ProductId = P + suffix, Wing = wing, Crystal = crystal, Display = display, Jpy = jpy,
				Price = price, Title = title, Description = desc, LinkItemId = link };
		}

		// The nine products of the shop (PaymentManager.setDummyData).
		public static readonly List<Product> Products = new List<Product> {
			Item("100", "set1", 5, 10, 1, 200, "NT$60.00", "使わないともったいない", "金の羽根おためし5枚セット（＋クリスタル10コ）", "101"),
			Item("101", "set2", 5, 10, 0, 500, "NT$150.00", "ちょっとずつ歩こう", "金の羽根5枚セット（＋クリスタル10コ）"),
			Item("102", "set3", 10, 50, 1, 1000, "NT$300.00", "使わないともったいない", "金の羽根10枚セット（＋クリスタル50コ）"),
			Item("103", "set4", 20, 150, 1, 2000, "NT$590.00", "どーんといきます", "金の羽根20枚セット（＋クリスタル150コ）"),
			Item("107", "one", 1, 0, 1, 100, "NT$30.00", "どうしても１枚だけ", "金の羽根１枚のみ"),
			Item("104", "crystal01", 0, 100, 1, 100, "NT$30.00", "クリスタル100コ", "クリスタル100コ"),
			Item("105", "crystal02", 0, 200, 1, 200, "NT$60.00", "クリスタル200コ", "クリスタル200コ"),
			Item("106", "crystal03", 0, 320, 1, 300, "NT$90.00", "クリスタル320コ", "クリスタル320コ"),
			Item("108", "set5", 140, 3000, 1, 8400, "NT$2490.00", "優惠套餐", "可一次閱讀到底的特惠商品。"),
		};

		public static Product ByItemId(string id) { return Products.Find(p => p.ItemId == id); }
		public static Product ByProductId(string id) { return Products.Find(p => p.ProductId == id); }

		// One row of shop_list: every value a string, as the client's StoreData reads it.
		public static Dictionary<string, object> Row(Product p)
		{
			var d = new Dictionary<string, object> {
				{ "item_id", p.ItemId }, { "product_id", p.ProductId }, { "title", p.Title }, { "description", p.Description },
				{ "price", p.Price }, { "display", p.Display.ToString() }, { "wingnum", p.Wing.ToString() },
				{ "crystalnum", p.Crystal.ToString() }, { "JPY", p.Jpy.ToString() } };
			if (p.LinkItemId != null) d["link_item_id"] = p.LinkItemId;
			return d;
		}
	}
}
