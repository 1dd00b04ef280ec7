/*
 * Saved counts of wings in hand, stock wings and crystals, plus a one-time shop flag. The counts
 * are held in EntangledInt fields behind properties with private setters. initParameters must run
 * before any property is read, because it creates those fields. Values go out and come back
 * through a dictionary keyed by property name. Each public mutator saves immediately through
 * DataManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor {
	public class LimiterItems : SaveDataBase {
		
		/// <summary>
		/// Only AddWingNum applies this cap. initParameters, setDictionaryObjects and
		/// SetDataFromAPIResult assign WingNum directly.
		/// </summary>
		public const int WingNumMax = 5;
		
		private EntangledInt _WingNum;		
		public int WingNum { 
			get
			{
				return _WingNum.Value;	
			}
			private set
			{
				_WingNum.Value = value;
				// Logs on every assignment, so a clamped add logs twice.
				DeviceConsole.Log("-------------------------------- Set Wing num " + _WingNum.Value);
			}
		}
		
		private EntangledInt _StockWingNum;
		public int StockWingNum {
			get
			{
				return _StockWingNum.Value;	
			}
			private set
			{
				_StockWingNum.Value = value;
			}
		}
		
		private EntangledInt _CrystalNum;
		public int CrystalNum {
			get
			{
				return _CrystalNum.Value;	
			}
			private set
			{
				_CrystalNum.Value = value;
			}
		}
	
		public bool OneTimeShopItem { get; private set; }

		public override void initParameters()
		{
			_WingNum = new EntangledInt();
			// Starts at 4 wings, within the range of 0 to WingNumMax.
			WingNum = 4;

			_StockWingNum = new EntangledInt();
			StockWingNum = 0;

			_CrystalNum = new EntangledInt();
			CrystalNum = 0;
			OneTimeShopItem = true;
		}

		public override Dictionary<string, object> getDictionaryObjects()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic["WingNum"]		     = WingNum;
			dic["StockWingNum"]		 = StockWingNum;
			dic["CrystalNum"]		 = CrystalNum;
			dic["OneTimeShopItem"]   = OneTimeShopItem;
			return dic;
		}

		/// <summary>
		/// Missing keys leave current values in place, so defaults come from a prior initParameters
		/// call.
		/// </summary>
		public override void setDictionaryObjects(Dictionary<string, object> dic)
		{
			if (dic.ContainsKey("WingNum"))
			{
				WingNum = dic["WingNum"].ToInt();
			}

			if (dic.ContainsKey("StockWingNum"))
			{
				StockWingNum = dic["StockWingNum"].ToInt();
			}
			
			if (dic.ContainsKey("CrystalNum"))
			{
				CrystalNum = dic["CrystalNum"].ToInt();
			}

			if (dic.ContainsKey("OneTimeShopItem"))
			{
				OneTimeShopItem = dic["OneTimeShopItem"].ToBool();
			}
		}
		
		/// <summary>
		///	セーブスロットを開放する
		/// </summary>
		/// <param name="index">Index.</param>		
		public void OpenSaveSlot(int index)
		{
		}
		
		
		/// <summary>
		///	セーブスロットが増えたかを調べる
		/// </summary>
		/// <returns><c>true</c> if this instance is open save slot the specified index; otherwise, <c>false</c>.</returns>
		/// <param name="index">Index.</param>		
		public bool isOpenSaveSlot(int index)
		{
			return false;
		}
		
		/// <summary>
		/// チャプター開始時の処理
		/// </summary>
		public void SetChapterStart()
		{
		}
		
		/// <summary>
		/// 既読バック実行時の処理
		/// </summary>
		public void SetReadBack()
		{
		}
		
		// 現在の所持数を加算
		public void AddWingNum(int iNum)
		{
			// Adds first, then clamps. For example, 4 + 3 = 7 becomes 5, and 1 − 3 = −2 becomes 0.
			WingNum += iNum;

			if (WingNum < 0)
			{
				WingNum = 0;
			}

			if (WingNum > WingNumMax)
			{
				WingNum = WingNumMax;
			}

			DataManager.GetDataManager().WriteSaveData();
		}

		// 予備の所持数を加算
		public void AddStockWingNum(int iNum)
		{
			// Unlike WingNum, the stock count has no bounds, so a negative argument can take it
			// below zero.
			StockWingNum += iNum;
			DataManager.GetDataManager().WriteSaveData();
		}

		// クリスタル数を加算
		public void AddCrystalNum(int iNum)
		{
			CrystalNum += iNum;
			DataManager.GetDataManager().WriteSaveData();
		}
		
		/// <summary>
		/// ショップアイテム回数制フラグを変更する
		/// </summary>
		public void SetOneTimeShopItem()
		{
			// Only clears the flag. Apart from initParameters, only loading a saved true value
			// sets it back.
			OneTimeShopItem = false;
			DataManager.GetDataManager().WriteSaveData();
		}

		/// <summary>
		///	APIから受け取った所持数、クリスタル数をセットする
		/// </summary>
		public void SetDataFromAPIResult( APIUserDataResult data )
		{
			// Server values replace local ones with no clamping, then are saved.
			WingNum	= data.pocket_wing;		// 現在の所持数
			StockWingNum = data.stock_wing;	// 予備の所持数
			CrystalNum = data.crystal;

			DataManager.GetDataManager().WriteSaveData();
		}

		public override string ToString()
		{
			return string.Format("[LimiterItems: WingNum={0}, StockWingNum={1}, CrystalNum={2}, OneTimeShopItem={3}]",
			                     WingNum, StockWingNum, CrystalNum, OneTimeShopItem);
		}
		
	}
}
