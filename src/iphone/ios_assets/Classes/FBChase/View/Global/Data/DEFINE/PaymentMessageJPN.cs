/*
 * Holds the purchase-flow text as compile-time string constants in Traditional Chinese: notice and
 * button labels, purchase and restore outcomes, and messages for Google Play billing errors.
 * Callers read the fields directly, and no logic runs here.
 */
using UnityEngine;

public static class PaymentMessageJPN
{
	//▽通知メッセージ
	public const string messNotice = "通知";
	/// <summary>
	/// These labels repeat texts that MessageJPN also defines as separate constants, so editing one
	/// class leaves the other unchanged.
	/// </summary>
	public const string messWarning = "注意";
	public const string messOK = "OK";
	public const string messYES = "是的";
	
	
	//▽初期化
	public const string messBuySuccess = "購入完畢";
	public const string messNetworkConnectionError = "發生了通信錯誤\n請確認是否在可通信的狀態";
	public const string messPaymentProduct = "此Item並無販賣";
	public const string messOnCannotMakePayment = "無法完成購入手續";
	public const string messOnPaymentTransactionPurchasedRequestFailed = "雖然購入已正常完成、\n但商品可能未正常交付\n請在確認通信狀態後、\n移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報";
	public const string messOnPaymentTransactionCancel = "購入手續失敗\n\n如果有無法購入道具的情況，請重啓機子。";
	public const string messOnPaymentTransactionPurchasedPostRequest = "購入手續完畢";
	public const string messOnPaymentTransactionStateFailed = "購入手續失敗";
	public const string messOnStartBillingItemAlreadyOwnerd = "此Item已購入\n請由選項中的購入履歷恢復";
	public const string messOnRestored = "已自動恢復購入情報\n持有的Item情報正常";
	public const string messOnRestoreFailed = "已自動恢復購入情報\n並未正常終止\n有未交付的已購入Item\n請在確認通信狀態後、移動到首頁畫面、Shop、劇情畫面、其中之一\n將會自動恢復情報";
	public const string messNeedRestore = "有未能正常交付的已購入Item(金羽毛等)\n將恢復購入情報";
	public const string messNotNeedRestore = "並無未交付的Item";
	public const string messMaruKakkoHiraku = "(";
	public const string messMaruKakkoTojiru = ")";
	
	//▽AndroidGoogle
	public const string	messExceptionErrorMessage0 = "成功";
	/// <summary>
	/// The trailing digit matches the ERR number shown in texts 4 to 8. There is no constant
	/// numbered 2, so code that builds the name from a number finds nothing for that value.
	/// </summary>
	public const string	messExceptionErrorMessage1 = "處理已被取消";
	public const string	messExceptionErrorMessage3 = "因googlePlay的版本太舊、無法進行處理。請在更新googlePlay的版本後、再次嘗試";
	public const string	messExceptionErrorMessage4 = "googlePlay的購入處理發生了錯誤\n(ERR:4)";
	public const string	messExceptionErrorMessage5 = "googlePlay的購入處理發生了錯誤\n(ERR:5)";
	public const string	messExceptionErrorMessage6 = "googlePlay的購入處理發生了錯誤\n(ERR:6)";
	public const string	messExceptionErrorMessage7 = "googlePlay的購入處理發生了錯誤\n(ERR:7)";
	public const string	messExceptionErrorMessage8 = "googlePlay的購入處理發生了錯誤\n(ERR:8)";
}
