/*
 * Shows the default dialogs for request failures by subscribing to the static MFRequest.OnError
 * and OnReactionByResponse events while the component exists. OnError maps transport failures,
 * app-version errors and maintenance to popups. Their OK button returns to the Splash scene or
 * opens an external link, and ResourceVersion is ignored. OnReaction handles server response
 * codes: transport failures are skipped, and a fixed set of codes each produce a notice that
 * returns to Splash.
 */
using UnityEngine;
using Obnedor;

public class DefaultErrorManager : MonoBehaviour {

    private void Awake()
    {
		// Subscribing in Awake is paired with removal in OnDestroy. Without the removal, the
		// static events would keep calling handlers on a destroyed object.
		MFRequest.OnError += OnError;
		MFRequest.OnReactionByResponse += OnReaction;
    }

	private void OnDestroy()
	{
		MFRequest.OnError -= OnError;
		MFRequest.OnReactionByResponse -= OnReaction;
	}

	private void OnError(MFRequest request)
	{
		DeviceConsole.Log ("Default ErrorManager OnError");

		MFRequestErrorType errorType = request.requestData.errorType;
		// Flags are tested bitwise, so any transport bit, alone or mixed with others, collapses to
		// Http before the switch. For example, SunServer combined with Maintenance shows the
		// communication error, not the maintenance notice.
		if((errorType & (MFRequestErrorType.Http | MFRequestErrorType.SunServer | MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect)) != MFRequestErrorType.Non) errorType = MFRequestErrorType.Http;
		// Values matching no case, such as AppVersion combined with Maintenance, show no dialog.
		switch(errorType)
		{
		case MFRequestErrorType.Http:
		case MFRequestErrorType.SunServer:
		case MFRequestErrorType.InvalidJSON:
		case MFRequestErrorType.NotConnect:
			{
				TwoButtonPopup dialog = TwoButtonPopup.Create();
				dialog.SetTexts("錯誤",
					"發生了通信錯誤\n請在通信安定的狀態下再次嘗試"
				);
				dialog.SetButtonLeft("OK",ToSplash);
			}
			break;
		case MFRequestErrorType.AppVersion:
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
			                "有新的版本\n請升級應用版本"
			                );
			dialog.SetButtonLeft("OK",ToAppDL);
			}
			break;
		// ResourceVersion produces no dialog here.
		case MFRequestErrorType.ResourceVersion:
			break;
		case MFRequestErrorType.Maintenance:
			{
				TwoButtonPopup dialog = TwoButtonPopup.Create();
				// A server-supplied maintenance message is preferred, and the built-in text is
				// used only when that message is empty.
				if(request.requestData.errorMessage.Length > 0)
				{
					dialog.SetTexts("通知",request.requestData.errorMessage);
				}
				else
				{
					dialog.SetTexts("通知",
						"服務器正在維護中\n請稍候"
						);
				}
				dialog.SetButtonLeft("OK",ToSplash);
			}
			break;
		}

		DeviceConsole.Log ("Default ErrorManager OnError out");
	}

	private void OnReaction(MFRequest request)
	{
		DeviceConsole.Log ("Default ErrorManager OnReaction");
		// Unlike OnError, these comparisons are exact, so a value with several transport flags
		// combined falls through to the response-code checks.
		if(request.requestData.errorType == MFRequestErrorType.Http ||
		   request.requestData.errorType == MFRequestErrorType.SunServer ||
		   request.requestData.errorType == MFRequestErrorType.NotConnect ||
		   request.requestData.errorType == MFRequestErrorType.InvalidJSON)
		{
			DeviceConsole.Log ("Default ErrorManager OnReaction no response");
			return;
		}
		// These four codes show the server's own errorMessage with the code appended, while the
		// later branches use fixed text.
		if(	request.requestData.responseCode == "5000" ||
		   	request.requestData.responseCode == "5001" ||
		   	request.requestData.responseCode == "5102" ||
			request.requestData.responseCode == "5104")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",request.requestData.errorMessage + "\ncode:" + request.requestData.responseCode);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "4110")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"存檔發生了不一致\n請返回到稍前的正確狀態" + "\ncode:" + request.requestData.responseCode
				);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "4111")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"存檔發生了不一致\n請返回到稍前的正確狀態" + "\ncode:" + request.requestData.responseCode
			);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "4114")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"存檔發生了不一致\n請返回到稍前的正確狀態" + "\ncode:" + request.requestData.responseCode
			);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "4115")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"遊戲資料的輸送失敗\n將返回標題" + "\ncode:" + request.requestData.responseCode
			);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "4116")
		{
			TwoButtonPopup dialog = TwoButtonPopup.Create();
			dialog.SetTexts("通知",
				"存檔發生了不一致\n請返回到稍前的正確狀態" + "\ncode:" + request.requestData.responseCode
			);
			dialog.SetButtonLeft("OK",ToSplash);
		}
		else if(request.requestData.responseCode == "2000")
		{
		}
		DeviceConsole.Log ("Default ErrorManager OnReaction out ");
	}


	private void ToSplash()
	{
		// If no SceneBase is found, pressing OK changes no scene.
		SceneBase sceneBase = ObnedorTools.FindObject<SceneBase>();
		if (sceneBase != null)
		{
			sceneBase.SceneChange ("Splash", FadeType.Now_Now);
		}
	}

	private void ToDataDL()
	{
		SceneBase sceneBase = ObnedorTools.FindObject<SceneBase>();
		if (sceneBase != null)
		{
			sceneBase.SceneChange ("DataDL", FadeType.Normal);
		}
	}

	private void ToAppDL()
	{
		Application.OpenURL("http://www.publisher.example/app/store.php");
	}
}
