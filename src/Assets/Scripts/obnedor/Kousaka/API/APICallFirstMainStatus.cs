/*
 * Sends the "main_status" request through an MFRequest attached to this object and sorts the
 * outcome into a ResponseType. When a nonzero user ID is saved, queue and save-data parameters are
 * added to the request; otherwise an empty parameter string is sent. After the request coroutine
 * ends, the error flags are tested in a fixed order: network bits, no error, response code "2000"
 * with no data, an exact resource-version error, then the other system bits. Any returned data is
 * parsed whatever the classification. Callers must yield on Call before reading responseType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor;

public class APICallFirstMainStatus : APICallMainStatus
{
	public enum ResponseType
	{
		NoResponse,					// 通信結果なし
		NoRegist,					// スマホ未連携
		Registed,					// スマホ連携
		SystemNetworkError,			// 通信エラー（システム的なもの）
		NetworkError,				// 通信エラー（通信状態）
		ResourceVersionError,		// リソースバージョンエラー
	}
	
	public ResponseType responseType { get; private set; }
	public MFRequest req;

	private void Awake()
	{		
	}

	public override IEnumerator Call()
	{
		req = MFRequest.AttachRequest( gameObject );

		// These four flags are the same set as the inherited NetworkError mask, so each error the
		// request skips here is caught by the first branch below and becomes
		// ResponseType.NetworkError.
		req.ignoreAutoReactionErrorType = 
			MFRequestErrorType.Http | 
			MFRequestErrorType.SunServer | 
			MFRequestErrorType.InvalidJSON | 
			MFRequestErrorType.NotConnect;
		
		string param = string.Empty;
		if (dataManager.systemSaveData.UserID != 0) // ユーザーIDを持っていれば送る
		{
			param = AddQueueParam( param );	// ポーズ解除用のデータを送る
			param = AddSaveDataParam( param );	// セーブデータを送る
		}
		
		yield return StartCoroutine( req.StartRequest( "main_status", param, MFRequest.ConnectionMode.Normal ) );
		
		// レスポンス判定
		responseType = ResponseType.NoResponse;
		
		// This is tested first, so a network bit wins even when system bits or a response code are
		// also set.
		if ( ( req.requestData.errorType & NetworkError ) != 0 ) // 通信上得られないエラー
		{
			responseType = ResponseType.NetworkError;
		}
		else if ( req.requestData.errorType == 0 )
		{
			/// ステータスコードは指定されていない場合があります
			if ( req.requestData.data != null )
			{
				responseType = ResponseType.Registed;
			}
			else
			{
				responseType = ResponseType.NoRegist;
			}
		}
		// ユーザーIDの新規の場合のエラーコードは、アプリ側で定義しており、判定が特殊のためここで判定
		else if ( req.requestData.responseCode == "2000" && req.requestData.data == null )
		{
			// A new user gets code "2000" with no data, which counts as not linked rather than as
			// an error.
			responseType = ResponseType.NoRegist;				
		}
		else if ( req.requestData.errorType == MFRequestErrorType.ResourceVersion )
		{
			// This needs exactly ResourceVersion; if other system bits come with it, the result
			// falls through to SystemNetworkError.
			responseType = ResponseType.ResourceVersionError;
		}
		else if ( (req.requestData.errorType & SystemError) != 0 )
		{
			responseType = ResponseType.SystemNetworkError;
		}
		
		// Data is parsed even when an error was classified above.
		if ( req.requestData.data != null )
		{
			yield return StartCoroutine( ParseJSON( req.requestData.data.ToSimpleDictionary() ) );		
		}		
		
		Debug.Log( "[NetWork]Check User State : " + responseType.ToString() );
	}
}
