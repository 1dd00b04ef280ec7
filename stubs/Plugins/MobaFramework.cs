// Stands in for the MobaFramework SDK (native plugin): server host path, request headers, device UUID and store billing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using GameServer;
using Json = MiniJSON.Json;

// What the store tells of a product.
public class FWProductInfo
{
	public string productId = "", price = "", priceLocale = "", title = "", description = "";
}

// The billing callbacks the plugin sends (by SendMessage, with a string argument) to the object that asked:
public interface IAndroidProductRequestCallback { }		// onProductRequestInfo / NotId / Invalid / Exception
public interface IAndroidPaymentProductCallback { }		// onPaymentTransactionPurchasedPrepareRequest / PostRequest / RequestFailed / Finished, onPaymentTransactionCancel
public interface IAndroidStartBillingCallback { }		// onStartBillingSuccess / ItemAlreadyOwnerd / Exception
public interface IAndroidConsumeCallback { }			// onConsumeSuccess / Failed / Exception
public interface IAndroidRestoreCallback { }			// onRestorePrepareRequest / PostRequest / Finished / Failed / Exception
public interface IAndroidRestoreNumCallback { }			// onRestoreNum, onRestorePaymentNumException

public static class MobaFramework
{
	// The game server's URL (set by the host or a test); GetBaseHostpath returns it.
	public static string HostPath { get; set; }
	// Only a test sets this: then a purchase is paid (the server credits the product) instead of cancelled.
	public static bool StorePaysForTests { get; set; }

	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	static MobaFrameworkCallbacks runner;

	public static void Init() { }
	public static void Setup(string serverPhpUrl, string baseKey, string baseIV, string sigKey, string sigIV,
		string keychainService, string keychainGroup, string keyName) { }
	public static bool SetupBaseHostpath() { return !string.IsNullOrEmpty(HostPath); }
	public static string GetBaseHostpath() { return (HostPath ?? "").TrimEnd('/'); }
	public static void AddFrameworkSite(string url) { }
	public static void Destroy() { }

	// Headers of every request (a JSON object): the device's UUID, by which the server knows the user.
	public static string MakeHeaders()
	{
		return Json.Serialize(new Dictionary<string, object> { { Server.UuidHeader, GetUUID() } });
	}

	// The host's data folder: the parent of persistentDataPath.
	internal static string DataFolder
	{
		get
		{
			string p = string.IsNullOrEmpty(Application.persistentDataPath) ? "." : Application.persistentDataPath;
			string parent = Path.GetDirectoryName(Path.GetFullPath(p).TrimEnd('/', '\\'));
			return string.IsNullOrEmpty(parent) ? p : parent;
		}
	}

	static string UuidFile { get { return Path.Combine(DataFolder, "mobaframework_uuid.txt"); } }

	public static string GetUUID()
	{
		string file = UuidFile;
		string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
		if (id.Length > 0) return id;
		id = Guid.NewGuid().ToString();
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, id);
		return id;
	}

	public static void ResetUUID() { File.Delete(UuidFile); }

	// ---- billing: answers come next frame through the callbacks above ----

	public static bool GetProductList(string keyword, GameObject callback)
	{
		if (callback == null) return false;
		Send(callback, "onProductRequestInfo", Json.Serialize(Shop.Products.Select(p => (object)p.ProductId).ToList()));
		return true;
	}

	public static FWProductInfo GetProductInfo(string productId)
	{
		Product p = Shop.ByProductId(productId);
		if (p == null) return null;
		return new FWProductInfo { productId = p.ProductId, price = p.Price.Substring(3), priceLocale = p.Price,
			title = p.Title, description = p.Description };
	}

	public static bool PaymentProduct(FWProductInfo info, GameObject callback)
	{
		if (info == null || callback == null || Shop.ByProductId(info.productId) == null) return false;
		if (!StorePaysForTests)
		{
			Send(callback, "onPaymentTransactionCancel", "");
			return true;
		}
		// Paid: the plugin sends the receipt to the game server, which credits the product to the user.
		string receipt = Json.Serialize(new Dictionary<string, object> { { "product_id", info.productId } });
		bool credited = PostReceipt(info.productId);
		Send(callback, "onStartBillingSuccess", receipt);
		Send(callback, "onPaymentTransactionPurchasedPrepareRequest", "");
		Send(callback, credited ? "onPaymentTransactionPurchasedPostRequest" : "onPaymentTransactionPurchasedRequestFailed", "");
		Send(callback, "onConsumeSuccess", "");
		Send(callback, "onPaymentTransactionPurchasedFinished", "");
		return true;
	}

	// A restore finds nothing.
	public static void RestorePayments(string goName) { Send(goName, "onRestoreFinished", ""); }
	public static void GetRestoreItemNum(string goName) { Send(goName, "onRestoreNum", "0"); }

	static bool PostReceipt(string productId)
	{
		if (!SetupBaseHostpath()) return false;
		try
		{
			var req = new HttpRequestMessage(HttpMethod.Post, GetBaseHostpath() + "/index.php?f=shop_purchase");
			req.Headers.Add(Server.UuidHeader, GetUUID());
			req.Content = new StringContent("f=shop_purchase&product_id=" + Uri.EscapeDataString(productId));
			string text = http.Send(req).Content.ReadAsStringAsync().GetAwaiter().GetResult();
			var answer = Json.Deserialize(text) as Dictionary<string, object>;
			return answer != null && (answer["response"] as string) == "2000";
		}
		catch (Exception) { return false; }
	}

	// UnitySendMessage: to an object, or to the object found by name when the message arrives (next frame).
	static void Send(GameObject target, string method, string message) { Later(() => target, method, message); }
	static void Send(string goName, string method, string message) { Later(() => GameObject.Find(goName), method, message); }

	static void Later(Func<GameObject> target, string method, string message)
	{
		if (runner == null)
		{
			var go = new GameObject("MobaFrameworkCallbacks");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<MobaFrameworkCallbacks>();
		}
		runner.StartCoroutine(Deliver(target, method, message));
	}

	static IEnumerator Deliver(Func<GameObject> target, string method, string message)
	{
		yield return null;
		GameObject go = target();
		if (go != null) go.SendMessage(method, message);
	}
}

// The plugin's hidden message runner (a DontDestroyOnLoad object); rebuilt when a world reset destroys it.
public class MobaFrameworkCallbacks : MonoBehaviour { }
