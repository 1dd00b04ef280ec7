/*
 * Builds and sends the main_status request, which uploads pending item-consume queue entries and a
 * save-data snapshot, then applies the server's reply. The two Add*Param helpers append
 * URL-escaped JSON fields to a query string. When serialization yields an empty string, they
 * record InvalidJSON in RequestErrorType instead. Call resets that field first, skips the request
 * if either helper failed, and afterwards stores the request's own error type there. ParseJSON is
 * shared with the subclasses. It handles the daily-wing flag, loads user data into the data
 * manager, then consumes or deletes queue entries according to per-entry status codes.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Obnedor;
using UnityEngine;

public class APICallMainStatus : APICall
{
	/// <summary>
	/// Call resets this to Non before building parameters, but the subclasses' Call methods shown
	/// here do not reset it.
	/// </summary>
	public MFRequestErrorType	RequestErrorType;

	protected string AddQueueParam(string parm_string)
	{
		// With no queue list there is nothing to send, so the string is returned unchanged.
		if(dataManager.itemConsumeData == null)
		{
			return parm_string;
		}

		// キューをリスト化する。
		List< Dictionary<string,object> > QueueList = new List<Dictionary<string,object>> ();
		foreach (ItemConsumeQueue q in dataManager.itemConsumeData)
		{
			QueueList.Add ( q.ToDictionary() );
		}
		
		// JSON文字列化する。
		string queue_data = EtcFunctions.JSON_serializeL (QueueList);
		// An empty serialization is treated as failure: the queue field is left out and the error
		// is recorded, which makes Call skip the request.
		if (queue_data.Length <= 0)
		{
			RequestErrorType = MFRequestErrorType.InvalidJSON;
		}
		else
		{
			// クエリに設定する。
			parm_string += "&queue=" + WWW.EscapeURL (queue_data);
		}
		
		// Each field starts with "&", so a string built from empty becomes
		// "&queue=...&savedata=..." when both helpers succeed.
		return parm_string;
	}
	
	protected string AddSaveDataParam(string parm_string)
	{
		// 送信データ化。
		string json_str = EtcFunctions.JSON_serializeD (dataManager.CreateRestoreSaveDataDictionay());
		if (json_str.Length <= 0)
		{
			RequestErrorType = MFRequestErrorType.InvalidJSON;
		}
		else
		{
			// クエリに設定する。
			parm_string += "&savedata=" + WWW.EscapeURL (json_str);
		}
		return parm_string;
	}
	
	public override IEnumerator Call()
	{
		MFRequest req = MFRequest.AttachRequest(gameObject);
		req.ignoreAutoReactionErrorType = MFRequestErrorType.Http | MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect;

		RequestErrorType = MFRequestErrorType.Non;

		// パラメータ設定
		string param = string.Empty;
		param = AddQueueParam ( param );
		param = AddSaveDataParam ( param );

		// If either helper recorded InvalidJSON, the request is not started and RequestErrorType
		// keeps that value.
		if(RequestErrorType == MFRequestErrorType.Non)
		{
			yield return StartCoroutine(req.StartRequest("main_status", param,MFRequest.ConnectionMode.Normal));
			RequestErrorType = req.requestData.errorType;
		}
		
		if (req.requestData.data != null)
		{
			yield return StartCoroutine ( ParseJSON (
				ObnedorTools.ToSimpleDictionary (req.requestData.data)
				) );
		}
	}

	protected IEnumerator ParseJSON (Dictionary< string , object > dictionary)
	{
		// キュー送信失敗(保存データ不整合等)
		bool bQueueError = false;

		if (dictionary == null)
		{
			yield break;
		}

		// The gain_daily_wing key is read with the indexer, so it must be present in every
		// dictionary that reaches this point.
		int gain_daily_wing = ObnedorTools.ToInt (dictionary ["gain_daily_wing"]);

		// A non-zero value sets the daily-wing flag from last_charge_time (an empty string if
		// absent) and stores login_bonus when present.
		if (gain_daily_wing != 0)
		{
			string gDate = string.Empty;
			if(dictionary.ContainsKey("last_charge_time"))
			{
				gDate = dictionary["last_charge_time"].ToString();
			}
			dataManager.systemSaveData.SetGainDailyWingFlag(gDate);
			if(dictionary.ContainsKey("login_bonus"))
			{
				dataManager.systemSaveData.SetLoginBouns( ObnedorTools.ToInt(dictionary["login_bonus"]) );
			}
		}

		APIUserDataResult userdata = new APIUserDataResult (dictionary);
		// User data is applied, and the coroutine waits for it, before the queue results are
		// handled.
		yield return StartCoroutine ( dataManager.SetDataFromAPIResult (userdata) );

		// コンシューム結果があるかチェック
		if(dictionary.ContainsKey ("consume_queue")) 
		{
			// あると仮定
			Dictionary<string,object> ConsumeQueue = ObnedorTools.ToSimpleDictionary (dictionary["consume_queue"]);
			
			// 失敗していない事が保障されたらOK
			if (ConsumeQueue != null)
			{
				// Each value is a status code: "2000" passes the key to ConsumeQueue, and any
				// other value is logged and marks a failure.
				foreach (KeyValuePair<string,object> pair in ConsumeQueue)
				{
					string status_code = pair.Value.ToString ();
					
					// 成功していればキューの削除を行う。
					if (status_code == "2000")
					{
						dataManager.ConsumeQueue (pair.Key);
					}
					else
					{
						Debug.Log ( string.Format("QueueError : {0} , {1}",status_code,pair.Key) );
						bQueueError = true;
					}
				}

				// One failing entry is enough to call DeleteQueue; entries that succeeded were
				// already consumed individually in the loop.
				if(bQueueError)
				{
					// 実行に失敗したキューをすべて削除する。
					dataManager.DeleteQueue();
				}
			}
		}
	}
}
