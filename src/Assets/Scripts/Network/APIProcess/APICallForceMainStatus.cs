/*
 * Sends a main_status request and sorts the outcome into responseType, so a caller can tell
 * whether the user is registered. Queue and save-data parameters are attached only when the saved
 * UserID is non-zero. Otherwise the request goes out with an empty parameter string. Whatever the
 * classification, any returned data is passed to the inherited ParseJSON, which updates the data
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Obnedor;
using UnityEngine;

public class APICallForceMainStatus : APICallMainStatus
{
	// レスポンス
	public enum ResponseType
	{
		NoResponse			= 0,
		NoRegist			= 1,
		Registed			= 2,
		SystemNetworkError	= 3,
		NetworkError		= 4,
	}

	/// レスポンス状態
	public ResponseType responseType {get; private set;}

	//! 初期化
	void Awake()
	{
	}

	//! 実行
	public override IEnumerator Call()
	{
		MFRequest req = MFRequest.AttachRequest(gameObject);
		
		req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;

		// パラメータ設定
		string param = string.Empty;

		// データがあれば参照
		if (dataManager.systemSaveData.UserID != 0)
		{
			param = AddQueueParam(param);
			param = AddSaveDataParam(param);
		}

		yield return StartCoroutine(req.StartRequest("main_status", param,MFRequest.ConnectionMode.Normal));
		// The four transport flags are tested bitwise and take precedence over the other checks. A
		// result carrying Http together with Maintenance, for example, is reported as
		// NetworkError.
		if((req.requestData.errorType & (MFRequestErrorType.Http | MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect)) != MFRequestErrorType.Non)
		{
			responseType = ResponseType.NetworkError;
		}
		else if(req.requestData.errorType == MFRequestErrorType.Non || req.requestData.errorType == MFRequestErrorType.ResourceVersion)
		{
			// A success with a null payload counts as NoRegist, and only a non-null payload counts
			// as Registed.
			if(req.requestData.data != null)
			{
				responseType = ResponseType.Registed;
			}
			else
			{
				responseType = ResponseType.NoRegist;
			}
		}
		else if((req.requestData.errorType & (MFRequestErrorType.AppVersion | MFRequestErrorType.ResourceVersion | MFRequestErrorType.Maintenance)) != MFRequestErrorType.Non)
		{
			responseType = ResponseType.SystemNetworkError;
		}
        
		if (req.requestData.data != null)
		{
			yield return StartCoroutine ( ParseJSON (
				ObnedorTools.ToSimpleDictionary (req.requestData.data)
				) );
		}

		Debug.Log ("[NetWork]Check User State : " + responseType );
	}
}
