/*
 * Sends a user_regist request with no parameters and sets isRegisted when the result is Non or
 * ResourceVersion; any other error leaves it false. Returned data goes through the inherited
 * ParseJSON whether or not registration succeeded. Both the outcome and the error type are then
 * logged.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Obnedor;
using UnityEngine;

public class APICallUserRegist : APICallMainStatus
{
	//! データ
	public bool	isRegisted {get; private set;}
	public MFRequest req;

	//! 初期化
	void Awake()
	{
		isRegisted = false;
	}

	//! 実行
	public override IEnumerator Call()
	{
		req = MFRequest.AttachRequest(gameObject);
		
		req.ignoreAutoReactionErrorType = MFRequestErrorType.ResourceVersion;

		// パラメータ設定
		string param = string.Empty;

		yield return StartCoroutine(req.StartRequest("user_regist", param,MFRequest.ConnectionMode.Normal));
		// Non and ResourceVersion are both treated as a successful registration.
		if(req.requestData.errorType == MFRequestErrorType.Non)
		{
			isRegisted = true;
		}
		else if(req.requestData.errorType == MFRequestErrorType.ResourceVersion)
		{
			isRegisted = true;
		}

		if (req.requestData.data != null)
		{
			yield return StartCoroutine ( ParseJSON (
				ObnedorTools.ToSimpleDictionary (req.requestData.data)
				) );
		}
		Debug.Log ("[NetWork] UserRegist : "+ isRegisted );
		Debug.Log ("[NetWork] errorType : " + req.requestData.errorType );
	}
}
