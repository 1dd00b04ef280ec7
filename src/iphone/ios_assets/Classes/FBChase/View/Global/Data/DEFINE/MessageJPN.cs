/*
 * Holds the game's user-facing text as compile-time string constants, all written in Traditional
 * Chinese. The prefixes group them: t for dialog titles, b for button captions, m for message
 * bodies and p for units and fixed words, with a few unprefixed names. No logic runs here, and
 * callers read the fields directly. Some messages are composite format strings whose {0}, {1}, {2}
 * and {3} slots the caller fills in order, and an embedded \n breaks the line inside a dialog.
 */
using UnityEngine;


/// <summary>
/// Const values are copied into each calling assembly at build time, so an edited string appears
/// only in code rebuilt against this class.
/// </summary>
public static class MessageJPN
{
	/////////////////////////////////////////////////////////////////////////
	// [Name 系]
	/////////////////////////////////////////////////////////////////////////
	public const string FirstName = "唯";
	/// <summary>
	/// The family name and its Origin twin differ in one character form, while the two first names
	/// are identical.
	/// </summary>
	public const string LastName = "一條";
	public const string FirstNameOrigin = "唯";
	public const string LastNameOrigin = "一条";
	/// <summary>
	/// Each trailing comment gives the Japanese title that the Chinese text corresponds to.
	/// </summary>
	public const string tNotice = "通知";		// タイトル表示Prefix：「通知」
	public const string tWarning = "注意";		// タイトル表示Prefix：「注意」
	public const string tError = "錯誤";		// タイトル表示Prefix：「エラー」
	public const string tInnerError = "發生了內不錯誤";		// タイトル表示Prefix：「内部エラー」
	public const string tOutObCrystal = "藍寶石不足";		// タイトル表示Prefix：「アイテム購入エラー」
	public const string tHandovering = "繼承中";		// タイトル表示Prefix：「引き継ぎ中」
	public const string tBuyOneWing = "尚未反映的Item";		// タイトル表示Prefix：「未反映アイテム」
	public const string tInviteComp = "招待代碼受理完畢";		// タイトル表示Prefix：「招待コード処理完了」
	public const string tPresentComp = "禮物代碼受理完畢";		// タイトル表示Prefix：「プレゼントコード処理完了」
	public const string tCheck = "!確認!";		// タイトル表示Prefix：「！確認！」
	public const string tFlowJump = "章節移動";		// タイトル表示Prefix：「章節ジャンプ」
	/////////////////////////////////////////////////////////////////////////
	// [Button系]
	/////////////////////////////////////////////////////////////////////////
	public const string bOK = "OK";
	public const string bYES = "是的";		// 「はい」
	public const string bNO = "不";			// 「いいえ」
	public const string bEND = "結束";			// 「結束」
	public const string bRETURN = "返回";		// 「返回」
	public const string bRELEASE = "解除";		// 「解除」
	public const string bCLOSE = "關閉";		// 「関閉」
	public const string bDeside = "確定";		// 「決定」
	public const string bCancel = "取消";		// 「キャンセル」
	public const string bGoShop = "Shop";		// 「ショップへ」
	public const string bBuy = "購入";			// 「購入」
	public const string bGet = "領取";			// 領取ボタン
	/////////////////////////////////////////////////////////////////////////
	// [Message]
	/////////////////////////////////////////////////////////////////////////
	// 通信エラー　「.」以下は消さず、文字列を改行
	public const string mNetworkConnectionError = "發生了通信錯誤\n請在通信安定的狀態下再次嘗試";
	// 新しいバージョンあり　「.」以下は消さず、文字列を改行
	public const string mNewVersionExist = "有新的版本\n請升級應用版本";
	// サーバーのリソースバージョンが更新されている場合
	public const string mNewDataExist = "有新的版本\n下載資料";
	// 現在サーバメンテ中　「.」以下は消さず、文字列を改行
	public const string mNowMaintenance = "服務器正在維護中\n請稍候";
	// セーブとロードが正しく行われたかどうかのチェックエラー
	public const string mSaveDataError = "存檔發生了不一致\n請返回到稍前的正確狀態";
	// セーブ時のディスク容量不足
	public const string mFullCapacityError = "終端的容量已滿無法保存資料\n請在確認空餘容量後再次嘗試";
	// セーブデータが壊れている場合
	public const string mSaveDataBrokenError = "遊戲資料的輸送失敗\n將返回標題";
	// 金羽毛制限系のメッセージ
	public const string mChargedWing = "今日的金羽毛補充了";
	/// <summary>
	/// This pairs with mChargedWing: that one announces today's refill, and this one says a day has
	/// passed and the title screen will be shown to check it.
	/// </summary>
	public const string mGoCheckNews = "已過了1日\n為了確認金羽毛的補充，將返回標題畫面";
	// WEB引き継ぎの確認メッセージ
	public const string mHandOvering = "請將下記代碼輸入到繼承的終端上，\n在此終端上重新開始遊戲";
	/// <summary>
	/// The handover texts cover each step of moving data by code: received, finished, rejected
	/// code, input placeholder and cancellation.
	/// </summary>
	public const string mHandOverd = "資料已被繼承\n此後將會重新開始遊戲";
	public const string mHandOverComplete = "資料繼承完畢";
	public const string mInvalidHondOverCode = "繼承代碼錯誤\n請再次確認";
	public const string mDefaultHandOverCode = "引請輸入繼承代碼";
	public const string mHandOverCanceled = "中斷了繼承資料";
	public const string mDefaultInviteCode = "請輸入招待代碼";
	public const string mInvalidInviteCode = "招待代碼錯誤\n請再次確認";
	public const string mInviteFailed = "招待代碼登錄失敗";
	public const string mEachInviteError = "此招待代碼無法使用";
	public const string mInvitationComplete = "感謝輸入招待代碼!\n追加了禮物、\n敬請利用";
	public const string mAlreadyInvited = "已經招待過了";
	public const string mDefaultPresentCode = "請輸入禮物代碼";
	public const string mInvalidPresentCode = "禮物代碼錯誤了\n請再次確認";
	public const string mInvalidCampaign = "此活動無效";
	public const string mLimitOutCampaign = "活動期限已過";
	public const string mAlreadyGotPresent = "此禮物已經領取過了";
	public const string mSuccessPresentCode = "感謝輸入禮物代碼追加了禮物、\n敬請利用";
	public const string mFirstReviewTitle = "從這裡起，你想前往怎樣的命運…";
	public const string mFirstReviewText = "很快命運的分歧點就將來臨…。\n\n如果不介意的話，請務必，\n對到此為止的遊戲做出評價!";
	public const string mClearReviewTitle = "THANK YOU FOR PLAYING!";
	public const string mClearReviewText = "對本遊戲感想如何?\n\n如果不介意的話，請務必，\n寄來通關後的感想!";
	// 純粋バグ系
	public const string mNotFoundItem = "找不到Item";				// ItemIDから情報が取れなかった
	public const string mShopItemSetError = "Item的情報取得失敗了\n將回到首頁畫面";		// ItemIDから情報が取れなかった
	public const string mInvalidError = "意外的錯誤發生了";			// 原因不明
	public const string mGotoTitle = "請回到標題畫面";			// タイトルへ戻す
	// 概要ボタン関連
	public const string mDestroyingAutoSave = "如果開始「New Game」的話自動保存的內容將會消失，\n可以嗎?";
	// ペイメント 未反映アイテム通知メッセージ
	public const string mBuyOneWing = "出現了未反映到遊戲內的已購入Item\n已正確反映，請在首頁畫面確認";
	// 単位
	public const string pDayUnit = "日";
	/// <summary>
	/// Unit words go after a number: 5 with pWingUnit reads 5根, and 3 with pCrystalUnit reads 3個.
	/// </summary>
	public const string pHourUnit = "點";
	public const string pMinuteUnit = "分";
	public const string pSecondUnit = "秒";
	public const string pDuring = "間";
	public const string pWingUnit = "根";
	public const string pCrystalUnit = "個";
	public const string pHumanUnit = "人";
	// 固有名詞など
	public const string pGoldWing = "口袋中的金羽毛";
	public const string pCrystal = "藍寶石";
	/// <summary>
	/// This holds the same ⇒ that the purchase templates embed directly, so changing this constant
	/// does not change them.
	/// </summary>
	public const string pLeftArrow2 = "⇒";
	public const string pThreeDots = "…";
	// 招待コール
	public const string FriendInviteLineMessage = "真格BL遊戲!美麗的畫像及BGM!接受招待開始後就能收到道具贈禮喔!輸入這個代碼開始吧♪{0}下載請由這裡 {1}";
	/// <summary>
	/// The two share texts are identical; {0} takes the invite code and {1} the download location,
	/// as the wording around each slot says.
	/// </summary>
	public const string FriendInviteTwitterMessage = "真格BL遊戲!美麗的畫像及BGM!接受招待開始後就能收到道具贈禮喔!輸入這個代碼開始吧♪{0}下載請由這裡 {1}";
	public const string mBuyItemNotice = "因已到故事終盤，\n這次購入的金羽毛\n可能會多出。\n\n請注意!";
	/// <summary>
	/// A00 and A04 state game rules as fixed text (a refill at 4 a.m., and at most 5 stored daily
	/// feathers), so a change to those rules needs these strings edited too.
	/// </summary>
	public const string mNowLoadingCommentA00 = "金羽毛將會在凌晨4點恢復\n請等待早晨來臨…";
	public const string mNowLoadingCommentA01 = "招待朋友來領取金羽毛和藍寶石吧。請移動到首頁畫面的招待。";
	public const string mNowLoadingCommentA02 = "在章節移動畫面有可移動到過去閱讀過的地方的按鈕。";
	public const string mNowLoadingCommentA03 = "藍寶石和金羽毛可在Shop購入。歡迎隨時光臨";
	public const string mNowLoadingCommentA04 = "每日補充的金羽毛只能存到5根。請用完吧";
	public const string mNowLoadingCommentA05 = "大量購入金羽毛將有優惠。但是，也能夠個別購入。";
	public const string mNowLoadingCommentA06 = "如果要購入藍寶石的話，和口袋中的金羽毛一同購入較為優惠。請計畫好購買";
	public const string mNowLoadingCommentA07 = "能夠將使用金羽毛時的確認功能開啟。";
	public const string mNowLoadingCommentA08 = "十分抱歉添麻煩了 目前正在讀取中";
	public const string mCompleteUsePocketWing = "使用了每天的羽毛";
	public const string mCompleteUseBoughtWing = "使用了口袋中的金羽毛";
	/// <summary>
	/// {0} and {1} are the gold feather counts before and after, and {2} and {3} are the same for
	/// sapphires. Formatting with 2, 7, 10, 40 gives the lines 金羽毛：2⇒[a]7 and [n]藍寶石：10⇒[a]40,
	/// because the [n] and [a] tokens stay in the text as written.
	/// </summary>
	public const string mBuySuccessMessage_WingCrystal = "[n]感謝購入\n金羽毛：{0}⇒[a]{1}\n[n]藍寶石：{2}⇒[a]{3}";
	public const string mBuySuccessMessage_Wing = "[n]感謝購入\n金羽毛：{0}⇒[a]{1}";
	public const string mBuySuccessMessage_Crystal = "[n]感謝購入\n藍寶石：{0}⇒[a]{1}";
	public const string mInvited = "已經領取過了";
	/// <summary>
	/// The doubled \n leaves blank lines between the sentences, and the text tells the player the
	/// app will close.
	/// </summary>
	public const string mIndicatorTimeOuted = "讓您久等十分抱歉。\n\n因無法進行處理，\n將終止應用。\n\n請再次起動應用。";
	public const string mAE_NotReadChapter = "有鑰匙孔的按鈕、\n只要閱讀了對應的章節後\n便將開放!\n\n在此之前請稍候";
	/// <summary>
	/// {0} is the sapphire cost; mNeedCrystal carries the same phrase on its own and takes the same
	/// number.
	/// </summary>
	public const string mAE_JumpChapter = "將移動到指定的章節\n\n使用本功能、\n將需要{0}個藍寶石\n使用藍寶石嗎?";
	public const string mNeedCrystal = "將需要{0}個藍寶石";
	/// <summary>
	/// [FF0000] and [FFFFFF] are NGUI colour tags, so the count and 個 render red and the text then
	/// switches to white.
	/// </summary>
	public const string mMissionOpen = "打開門將需要藍寶石。\n使用藍寶石打開門\n消費了[FF0000]{0}個[FFFFFF]藍寶石";
	public const string mFatalErrorOthers = "發生嚴重錯誤。";
	public const string mFatalErrorDataPathNotFound = "保存文件失敗。請切斷電源，再啓動一次。";
}
