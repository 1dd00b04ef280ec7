/*
 * Sends a present code typed into an input field to the server and reports the result in a
 * TwoButtonPopup. submit starts SendPresentKey only for non-empty input. The coroutine posts the
 * code as JSON, and on response code 2000 it refreshes the main status through
 * APICallForceMainStatus before closing the window. Known failure codes map to messages, while a
 * transport error or an unlisted code leaves the message empty, so no dialog appears.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

public class PresentCodePopup : MonoBehaviour
{
    [SerializeField]
    private UIInput input;

    [SerializeField]
    private UIWindow window;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void submit()
    {
        if (!string.IsNullOrEmpty(input.value))
        {
            StartCoroutine(SendPresentKey(input.value));
        }
    }

    private System.Collections.IEnumerator SendPresentKey(string key)
    {
        DeviceConsole.Log("get key = " + key);

        string message = string.Empty;
        string title = "通知";

        Indicator.Show(30);

        System.Collections.Generic.Dictionary<string, object> json = new System.Collections.Generic.Dictionary<string, object>();
        json.Add("campaign", 1);
        json.Add("code", key);
        // The JSON holds campaign 1 and the code. For key ABC the parameter string becomes
        // &presentcode={"campaign":1,"code":"ABC"}.
        string param = string.Format("&presentcode={0}", MiniJSON.Json.Serialize(json));

        MFRequest request = MFRequest.AttachRequest(this.gameObject);

        yield return StartCoroutine(request.StartRequest("present_registcode", param));

        // ResourceVersion counts as success alongside None, so the response code is still checked
        // in that case.
        if (request.requestData.errorType == Obnedor.MFRequestErrorType.None ||
            request.requestData.errorType == Obnedor.MFRequestErrorType.ResourceVersion)
        {
            // 成功した場合
            if (request.requestData.responseCode == "2000")
            {
                message = "感謝輸入禮物代碼追加了禮物、\n敬請利用";
                title = "禮物代碼受理完畢";
                APICallForceMainStatus api = this.gameObject.AddComponent<APICallForceMainStatus>();
                yield return StartCoroutine(api.Call());
                // If the refresh does not end as Registed, the coroutine stops the indicator and
                // exits. No dialog is shown and the window stays open.
                if (api.responseType != APICallForceMainStatus.ResponseType.Registed)
                {
                    Indicator.Stop();
                    yield break;
                }
                window.Close();
            }
            else if (request.requestData.responseCode == "4161")
            {
                message = "禮物代碼錯誤了\n請再次確認";
            }
            else if (request.requestData.responseCode == "4162")
            {
                message = "此活動無效";
            }
            else if (request.requestData.responseCode == "4163")
            {
                message = "活動期限已過";
            }
            else if (request.requestData.responseCode == "4164")
            {
                message = "此禮物已經領取過了";
            }
        }

        Indicator.Stop();
        // The message stays empty only when none of the branches above set it.
        if (message.Length > 0)
        {
            TwoButtonPopup pop = TwoButtonPopup.Create();
            pop.SetTexts(title, message);
            pop.SetButtonLeft("OK", () => { });
        }
    }
}
