/*
 * Represents one pending item-consumption record, which is queued locally and later sent to the
 * server. Each record is identified by a transaction ID and stamped with Unix time in seconds.
 * Records are built either through the factory methods, which take the current time, or back from
 * a dictionary. ToDictionary produces the form that APICallMainStatus serializes into its queue
 * parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemConsumeQueue {

	public enum QueueType
	{
		pocket_wing,
		move_stock_wing_to_pocket,
		use_crystal_mission,
		use_crystal_still,
		use_crystal_jump
	}
	public readonly string					transactionID;
	public readonly ItemConsumeQueue.QueueType	type;
	/// <summary>
	/// Holds whole seconds since the Unix epoch, taken from UnixTimeNow.
	/// </summary>
	public readonly long	time;
	/// <summary>
	/// Records built by Create hold -1 here; only CreateMission supplies a real count.
	/// </summary>
	public readonly int		num;
	private static DateTime UNIX_TIME = new DateTime (1970, 1, 1, 0, 0, 0, 0);

	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string,object> retDic = new Dictionary<string,object> ();

		retDic.Add ("transaction_id" , transactionID);
		retDic.Add ("type" , type.ToString ());
		// time is sent as a string while num stays an int, and num is included only for
		// use_crystal_mission.
		retDic.Add ("time" , time.ToString ());
		if (type == QueueType.use_crystal_mission) {
			retDic.Add ("num" , num);
		}
	
		return retDic;
	}

	//! GUID作成
	public static string CreateGUID()
	{
		return Guid.NewGuid().ToString();
	}

	//! アイテムコンシュームキューを作成
	public static ItemConsumeQueue Create( QueueType type , string GUID )
	{
		return new ItemConsumeQueue (
			GUID,
			type,
			UnixTimeNow() ,
			-1	// numは不要
		);
	}
	// アイテムコンシュームキューを作成
	public static ItemConsumeQueue CreateMission( int num , string GUID )
	{
		return new ItemConsumeQueue (
			GUID,
			QueueType.use_crystal_mission,
			UnixTimeNow() ,
			num
			);
	}

	// UnixTime取得
	public static long UnixTimeNow()
	{
		DateTime now_date = DateTime.Now.ToUniversalTime ();
		TimeSpan t = now_date - ItemConsumeQueue.UNIX_TIME;
		Debug.Log (string.Format ("[QueueCreate] NowTime : {0} , UnixTime : {1} , TimeSpan : {2}", now_date, UNIX_TIME, t.TotalSeconds));
		// The cast truncates the fractional seconds.
		return (long)t.TotalSeconds;
	}

	// DictionaryからItemConsumeQueue作成
	public static ItemConsumeQueue Create( Dictionary<string,object> dic)
	{
		return new ItemConsumeQueue (dic);
	}

	//! プライベート コンストラクタ(Dictionryから)
	private ItemConsumeQueue(Dictionary<string, object> dic) {
		this.transactionID = dic ["transaction_id"] as string;
		// type must match an enum name exactly as ToDictionary writes it, or Enum.Parse throws.
		this.type = (QueueType)Enum.Parse (typeof(QueueType), dic ["type"] as string);
		this.time = long.Parse (dic ["time"].ToString ());
		// Without a num key the field keeps its default 0, not the -1 that Create uses.
		if (dic.ContainsKey ("num")) {
			this.num = int.Parse (dic ["num"].ToString ());
		}
	}

	//! プライベート コンストラクタ
	private ItemConsumeQueue(string id,QueueType type , long time , int num)
	{
		this.transactionID = id;
		this.type = type;
		this.time = time;
		this.num = num;
	}
}
