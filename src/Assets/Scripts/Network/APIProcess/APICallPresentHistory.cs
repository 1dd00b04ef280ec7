/*
 * Fetches the present history and turns it into one display string in GetMessage, with GetCount
 * holding the number of entries received. All error types are excluded from automatic reaction.
 * Any result other than Non or ResourceVersion sets responseType to Error and stops. Entries are
 * grouped by their formatted date-and-message header, so items sharing a header are listed under
 * one heading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Obnedor;
using Dictionary = System.Collections.Generic.Dictionary<string,object>;

public class APICallPresentHistory : APICallMainStatus
{
	public enum ResponseType
	{
		NoResponse			= 0,
		NoError				= 1,
		Error				= 2,
	}

	/// レスポンス状態
	public ResponseType responseType {get; private set;}

	public MFRequest req;
	/// <summary>
	/// Holds the number of top-level entries, counted even when an entry produces no item line.
	/// </summary>
	public int		GetCount = 0;
	public string GetMessage = string.Empty;

	//! 初期化
	void Awake()
	{
		responseType = ResponseType.NoResponse;
	}

	//! 実行
	public override IEnumerator Call()
	{
		req = MFRequest.AttachRequest(gameObject);

		req.ignoreAutoReactionErrorType = MFRequestErrorType.All;

		// パラメータ設定
		string param = string.Empty;

		yield return StartCoroutine(req.StartRequest("present_history", param,MFRequest.ConnectionMode.Normal));
		if(req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion)
		{
			responseType = ResponseType.NoError;
			if(req.requestData.data != null)
			{
				Dictionary data = req.requestData.data as Dictionary;
				Dictionary parts = new Dictionary();
				GetCount = data.Count;
				// The data is read as a dictionary keyed by index strings "0", "1" and so on, so
				// every index below Count must exist.
				for(int iW00=0;iW00 < data.Count;iW00++)
				{
					Dictionary dat = data[iW00.ToString()] as Dictionary;
					string sMess = string.Empty;
					string sW00 = dat["date"].ToString();
					// Characters 0-3, 4-5, 6-7, 8-9 and 10-11 of date are laid out as "[yyyy/MM/dd
					// HH:mm]", so the string needs at least twelve characters.
					sMess += "[" + sW00.Substring(0,4) + "/" + sW00.Substring(4,2) + "/" + sW00.Substring(6,2) + " ";
					sMess += sW00.Substring(8,2) + ":" + sW00.Substring(10,2) + "]\n";
					sMess += dat["message"] + "\n";
					string sItem = string.Empty;
					sW00 = dat["item_id"].ToString();
					// Only item IDs "100" and "101" produce an item line; other IDs leave sItem
					// empty, so the entry adds only spacing.
					if(sW00.CompareTo("100")==0)
					{
						sItem = "口袋中的金羽毛" + dat["quantity"] + "根\n";
					}
					else if(sW00.CompareTo("101")==0)
					{
						sItem = "藍寶石" + dat["quantity"] + "個\n";
					}
					// Entries with identical header text share one key, so their item lines are
					// appended after the first header.
					if(parts.ContainsKey(sMess))
					{
						parts[sMess] = parts[sMess] + "  " + sItem;
					}
					else
					{
						parts[sMess] = sMess + "  " + sItem;
					}
				}

				GetMessage = string.Empty;
				string sMes = string.Empty;
				// Groups are separated by an extra newline. Dictionary enumeration order is not
				// specified by the library, so group order may differ from index order.
				foreach(string str in parts.Values)
				{
					sMes += str + "\n";
				}
				GetMessage = sMes;
			}
			
		}
		else
		{
			responseType = ResponseType.Error;
			yield break;
		}
	}
}
