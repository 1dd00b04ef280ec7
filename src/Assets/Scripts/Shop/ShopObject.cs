/*
 * Drives in-app purchases through the PaymentManager on the same GameObject. On Start it runs a
 * restore and then the product check, showing a popup that calls ReturnCallBack if the check
 * fails. BuyItem looks up the product, asks the server whether the item may be bought, then hands
 * payment to PaymentManager with ShowMessage, Error_withRestore and Error_Force as its callbacks.
 * Both outcomes run RestoreData again before the caller's success or error callback, reading the
 * result from reStatus. The lookups walk PaymentManager.itemList and return null until that list
 * has been built.
 */
namespace Obnedor
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class ShopObject : MonoBehaviour
	{
		private string						SuccessMessage	= string.Empty;
		private PaymentManager				paymentManager;
		private System.Action				ReturnCallBack;
		private System.Action				SuccessCallBack;
		private System.Action				ErrorCallBack;
		private bool						bMiniPopup		= false;
		/// <summary>
		/// Result of the latest RestoreData run; it is only meaningful after that coroutine has
		/// completed.
		/// </summary>
		private RestorePopup.Status			reStatus;

		void Awake( )
		{
			// Requires a PaymentManager on this GameObject; ErrorForce is wired here so failures
			// during the Start check also reach Error_Force.
			this.paymentManager = this.GetComponent< PaymentManager >( );
			this.paymentManager.ErrorForce = this.Error_Force;
		}

		IEnumerator Start( )
		{
			yield return StartCoroutine( CheckProduct( ) );
		}

		void Update( )
		{
		}

		/// <summary>
		/// Polls the popup once per frame until it finishes, and copies its status into reStatus
		/// before destroying it, so callers waiting on this coroutine can read it.
		/// </summary>
		public IEnumerator RestoreData( bool bSilent )
		{
			DeviceConsole.Log( "-OZ-:ShopObject RestoreData" );
			// Cleared first so a stale status from an earlier run is never read as this run's
			// result.
			reStatus	= RestorePopup.Status.Non;

			RestorePopup RP	= RestorePopup.Create( this.gameObject , true , true , bSilent );
			while( RP.isFinish( ) == false )
			{
				yield return( null );
			}
			reStatus	= RP.status;
			RP.DestroyObject( );
			DeviceConsole.Log( "-OZ-:ShopObject RestoreData finished" );
		}
		
		/// <summary>
		/// Only affects the purchase-complete popup built in ShowMessage.
		/// </summary>
		public void SetPopupSize2Mini( )
		{
			bMiniPopup	= true;
		}

		/// <summary>
		/// The failure popups in CheckProduct take the field's value when they are built, so a
		/// callback set after that point is not used by them.
		/// </summary>
		public void SetCheckProductErrorReturnCallBack( System.Action callback )
		{
			ReturnCallBack = callback;
		}

		/// <summary>
		/// Returns the entry at zero-based position iID by counting down while walking the list:
		/// iID 2 returns the third entry, and any iID of 0 or less returns the first. Past the end
		/// it returns null.
		/// </summary>
		public StoreData GetItemParameter( int iID )
		{
			if( this.paymentManager == null )
			{
				return( null );
			}
			if( this.paymentManager.isCreateItemList == false )
			{
				return( null );
			}
			foreach( StoreData sd in this.paymentManager.itemList )
			{
				if( 0 >= iID )
					return( sd );
				iID--;
			}
			return( null );
		}

		public StoreData GetItemParameter( string pid )
		{
			if( this.paymentManager.isCreateItemList == false )
			{
				return( null );
			}
			foreach( StoreData sd in this.paymentManager.itemList )
			{
				if( sd.productID.CompareTo( pid ) == 0 )
					return( sd );
			}
			return( null );
		}

		public StoreData GetItemParameterByItemID( string IID )
		{
			if( this.paymentManager.isCreateItemList == false )
			{
				return( null );
			}
			foreach( StoreData sd in this.paymentManager.itemList )
			{
				if( sd.itemID.CompareTo( IID ) == 0 )
					return( sd );
			}
			return( null );
		}

		/// <summary>
		/// Also stays false after the check has failed, so it cannot tell a failure apart from a
		/// check that is still running.
		/// </summary>
		public bool isCheckProductEnd( )
		{
			return( this.paymentManager.isCreateItemList );
		}

		/// <summary>
		/// Runs a restore, waits for PaymentManager's own product check, then reports either of the
		/// two initialization failure states with the same popup and stops.
		/// </summary>
		IEnumerator CheckProduct( )
		{
			Indicator.Show( 30.0f );
			yield return( StartCoroutine( RestoreData( false ) ) );

			DeviceConsole.Log( "-OZ-:start ShopObject CheckProduct" );
			if( this.paymentManager == null )
			{
				DeviceConsole.Log( "-OZ-:paymentManager is null" );
			}
			Indicator.Show( 30.0f );
			yield return StartCoroutine( this.paymentManager.CheckProduct( ) );
			Indicator.Stop( );

			string message = "\n\n" + paymentManager.actionMessage;
			if( this.paymentManager.state == PaymentManager.State.FailedInitialize )
			{
				DeviceConsole.Log( "-OZ-:PaymentManager.State.FailedInitialize" );
				TwoButtonPopup tbp = TwoButtonPopup.Create( );
				tbp.SetTexts( "注意" , "發生了通信錯誤\n請確認是否在可通信的狀態" + message );
				tbp.SetButtonLeft( "OK" , ReturnCallBack );
				yield break;
			}
			if( this.paymentManager.state == PaymentManager.State.FailedInitializeInvalid )
			{
				DeviceConsole.Log( "-OZ-:PaymentManager.State.FailedInitializeInvalid" );
				TwoButtonPopup tbp = TwoButtonPopup.Create( );
				tbp.SetTexts( "注意" , "發生了通信錯誤\n請確認是否在可通信的狀態" + message );
				tbp.SetButtonLeft( "OK" , ReturnCallBack );
				yield break;
			}
			DeviceConsole.Log( "-OZ-:Fnish ShopObject CheckProduct" );
		}

		/// <summary>
		/// Returns the first product with no crystals and exactly one wing, string.Empty if the
		/// list exists but nothing matches, "NG" if the list could not be fetched, and null in
		/// every other state.
		/// </summary>
		public string GetOneWingProductID( )
		{
			if( this.paymentManager.isCreateItemList )
			{
				foreach( StoreData sd in this.paymentManager.itemList )
				{
					DeviceConsole.Log( "-OZ-:productID = " + sd.productID );
					DeviceConsole.Log( "-OZ-:Crystal = " + sd.crystalNum );
					DeviceConsole.Log( "-OZ-:wingNum = " + sd.wingNum );
					if( ( sd.crystalNum == 0 ) && ( sd.wingNum == 1 ) )
					{
						return( sd.productID );
					}
				}
				return( string.Empty );
			}
			else if( this.paymentManager.state == PaymentManager.State.FailedInitializeNotGetList )
			{
				return( "NG" );
			}
			return( null );
		}
		
		/// <summary>
		/// Returns false without starting anything when the ID is not in the list; otherwise it
		/// replaces the stored callbacks and success message for this purchase and starts the
		/// payment coroutine.
		/// </summary>
		public bool BuyItem( string item_id , System.Action successCallBack , System.Action errorCallBack , string successMess = "" )
		{
			SuccessMessage = successMess;
			DeviceConsole.Log( "-OZ-:BuyItem" );
			string prod_id = GetProductID( item_id );
			DeviceConsole.Log( "-OZ-:BuyItem " + prod_id );
			if( prod_id != null )
			{
				this.SuccessCallBack = successCallBack;
				this.ErrorCallBack = errorCallBack;
				StartCoroutine( StartPaymentProduct( prod_id ) );
				return( true );
			}
			return( false );
		}

		public bool isBuyItemStarted( )
		{
			if( paymentManager.state == PaymentManager.State.PaymentStart )
			{
				return( true );
			}
			return( false );
		}

		/// <summary>
		/// Restores data, then asks the server through the shop_ispurchase request whether the item
		/// is on sale, and only then starts the store payment.
		/// </summary>
		public IEnumerator StartPaymentProduct( string pid )
		{
			Indicator.Show( 30.0f );
			yield return( StartCoroutine( RestoreData( false ) ) );

			string		item_id		= GetItemIDfromProductID( pid );
			bool		bError		= false;
			Indicator.Show( 30.0f );
			MFRequest	req			= MFRequest.AttachRequest( this.gameObject );
			string		param		= string.Format( "&item_id={0}" , item_id );
			req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;
			yield return( StartCoroutine( req.StartRequest( "shop_ispurchase" ,  param, MFRequest.ConnectionMode.Normal ) ) );

			// A request error goes straight to ErrorCallBack with no popup of its own.
			if( req.requestData.errorType != MFRequestErrorType.None )
			{
				Indicator.Stop( );
				ErrorCallBack( );
				yield break;
			}
			// Either of these two response codes, or an is_purchase value other than 1, ends the
			// purchase with a not-for-sale popup whose OK button calls ErrorCallBack.
			if( req.requestData.responseCode == "4170" || req.requestData.responseCode == "4171" )
			{
				bError	= true;
			}
			if( req.requestData.data != null )
			{
				Dictionary< string , object >	dic	= ObnedorTools.ToSimpleDictionary( req.requestData.data );
				int								isPurchase		= dic[ "is_purchase" ].ToInt( );
				if( isPurchase != 1 )
				{
					bError	= true;
				}
			}
			if( bError )
			{
				TwoButtonPopup tw = TwoButtonPopup.Create( );
				tw.SetTexts( "通知" , "此Item並無販賣" );
				tw.SetButtonRight( "OK" , ErrorCallBack );
				yield break;
			}

			// Callbacks are assigned just before payment starts. PaymentProduct is started but not
			// awaited, so this coroutine ends here and the result arrives through these callbacks.
			paymentManager.Error = this.Error_withRestore;
			paymentManager.ErrorForce = this.Error_Force;
			paymentManager.ShowMessage = this.ShowMessage;
			StartCoroutine( paymentManager.PaymentProduct( pid ) );
		}

		/// <summary>
		/// Matches the argument against each entry's product ID and returns that same ID, so a
		/// non-null result means the ID is present in the list.
		/// </summary>
		public string GetProductID( string item_id )
		{
			if( this.paymentManager.itemList.Count <= 0 )
			{
				return( null );
			}
			foreach( StoreData sd in this.paymentManager.itemList )
			{
				if( sd.productID.CompareTo( item_id ) == 0 )
					return( sd.productID );
			}
			return( null );
		}

		public string GetItemIDfromProductID( string pid )
		{
			if( this.paymentManager.itemList.Count <= 0 )
			{
				return( null );
			}
			foreach( StoreData sd in this.paymentManager.itemList )
			{
				if( sd.productID.CompareTo( pid ) == 0 )
					return( sd.itemID );
			}
			return( null );
		}

		/// <summary>
		/// Uses the caller's success message when one was given, otherwise PaymentManager's action
		/// message, and the flag tells the popup which of the two it received.
		/// </summary>
		void ShowMessage( )
		{
			DeviceConsole.Log( "-OZ-:ShopObject ShowMessage" );
			Indicator.Stop( );

			string			messageBuyed;
			bool			bMessageFixed = false;
			if( !string.IsNullOrEmpty( SuccessMessage ) )
			{
				bMessageFixed = true;
			}
			if( bMessageFixed )
			{
				messageBuyed = SuccessMessage;
			}
			else
			{
				messageBuyed = paymentManager.actionMessage;
			}
			TwoButtonPopup tbp;
			if( bMiniPopup )
			{
				tbp = TwoButtonPopup.CreateMini( );
			}
			else
			{
				tbp = TwoButtonPopup.Create( );
			}
			tbp.SetTexts( "購入完畢" , messageBuyed , bMessageFixed );
			tbp.SetButtonLeft( "OK" , this.SuccessCallBackStart );
		}

		void SuccessCallBackStart( )
		{
			DeviceConsole.Log( "-OZ-:ShopObject SuccessCallBackStart" );
			StartCoroutine( SuccessCallBackCheck( ) );
		}

		/// <summary>
		/// Restores again after a purchase; if the restore fails with either error status, the game
		/// returns to the Splash scene instead of calling SuccessCallBack.
		/// </summary>
		System.Collections.IEnumerator SuccessCallBackCheck( )
		{
			DeviceConsole.Log( "-OZ-:ShopObject SuccessCallBackCheck" );
			Indicator.Show( 30.0f );

			yield return( StartCoroutine( RestoreData( false ) ) );

			if( (this.reStatus == RestorePopup.Status.GetNumberError) ||
				(this.reStatus == RestorePopup.Status.RestoreError) )
			{
				ObnedorTools.FindObject< SceneBase >( ).SceneChange( "Splash" , FadeType.Now_Now );
				yield break;
			}
			Indicator.Stop( );
			SuccessCallBack( );
		}

		/// <summary>
		/// Its OK button always moves to the Splash scene.
		/// </summary>
		void Error_Force( )
		{
			string messageError = paymentManager.actionMessage;
			TwoButtonPopup tbp = TwoButtonPopup.Create( );
			tbp.SetTexts( "注意" , messageError );
			tbp.SetButtonRight(
				"OK" ,
				() =>
				{
					ObnedorTools.FindObject< SceneBase >( ).SceneChange( "Splash" , FadeType.Now_Now );
				}
			);
		}

		void Error_withRestore( )
		{
			DeviceConsole.Log( "-OZ-:ShopObject Error" );
			Indicator.Stop( );
			// Reads the message now, before the restore runs, so the popup shows the text as it
			// stood when the payment reported the error.
			string messageError = paymentManager.actionMessage;
			this.ErrorCallBackStart( messageError );
		}

		void ErrorCallBackStart( string mess )
		{
			DeviceConsole.Log( "-OZ-:ShopObject ErrorCallBackStart" );
			StartCoroutine( ErrorCallBackCheck( mess ) );
		}

		/// <summary>
		/// Runs a silent restore; if it succeeds the purchase is treated as completed and
		/// SuccessCallBack is called, otherwise the stored message is shown and OK calls
		/// ErrorCallBack.
		/// </summary>
		System.Collections.IEnumerator ErrorCallBackCheck( string mess )
		{
			DeviceConsole.Log( "-OZ-:ShopObject ErrorCallBackCheck" );
			Indicator.Show( 30.0f );

			yield return( StartCoroutine( RestoreData( true ) ) );
			Indicator.Stop( );

			if( reStatus == RestorePopup.Status.RestoreSuccess )
			{
				SuccessCallBack( );
			}
			else
			{
				TwoButtonPopup tbp = TwoButtonPopup.Create( );
				tbp.SetTexts( "注意" ,  mess );
				tbp.SetButtonLeft( "OK" , ErrorCallBack );
			}
		}
	}
}
