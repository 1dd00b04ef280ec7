/*
 * Scene that takes a handover code from a label and registers it with the server. DoHandover
 * starts DoHandOverIntarnal, which sends a handover_regist request. On success it clears the
 * handover lock, loads the returned user data into DataManager, saves, and shows a popup whose OK
 * goes to the Title scene. A server error or an unsuccessful response shows an error popup with OK
 * only, and CancelHandover goes straight back to Title.
 */
namespace Obnedor
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class HandoverManager : SceneBase
    {
        #region Inspector(Unity Editor)
        [SerializeField]
        private UILabel keyString;
        #endregion

        #region プロパティ

        #endregion

        #region 継承メソッド

        #region SceneBase

        protected override void OnAwake()
        {
        }

        // Use this for initialization
        private IEnumerator Start()
        {
            // Start runs as a coroutine and only fades the scene in.
            yield return StartCoroutine(FadeIn());
        }

        // Update is called once per frame
        private void Update()
        {
        }
        #endregion

        #endregion
        #region パブリックメソッド
        /// <summary>
        /// 引継ぎ処理(ボタン用)
        /// </summary>
        public void DoHandover()
        {
            // 引継ぎ処理
            StartCoroutine(DoHandOverIntarnal());
        }

        /// <summary>
        /// 引継ぎ処理(内部処理用)
        /// </summary>
        /// <returns></returns>
        public IEnumerator DoHandOverIntarnal()
        {
            // The code is read once at the start, so edits made during the request have no effect.
            string keyStringText = keyString.text;

            // キーチェック処理
            // 引継ぎ
            MFRequest req = MFRequest.AttachRequest(gameObject);

            // 引継ぎキー
            string param = string.Format("&handover_code={0}",keyStringText);
            //コード間違いの時と通信エラーの時はサーバーのエラー画面出さない
            req.ignoreAutoReactionErrorType = MFRequestErrorType.SunServer | MFRequestErrorType.ResourceVersion;

            // The request runs as a nested coroutine, and its result is read from req.requestData
            // only after it finishes.
            yield return StartCoroutine(req.StartRequest("handover_regist", param, MFRequest.ConnectionMode.Normal));

            // A resource-version error still counts as success here when the response code reports
            // success.
            if ((req.requestData.errorType == MFRequestErrorType.None || req.requestData.errorType == MFRequestErrorType.ResourceVersion) && req.requestData.responseCode.isSuccess)
            {
                // The lock is cleared before the server data is applied and saved, so the saved
                // state has it cleared.
                DataManager.GetDataManager().systemSaveData.HandoverLockOFF();

                APIUserDataResult uddata = new APIUserDataResult(req.requestData.data.ToSimpleDictionary());

                yield return StartCoroutine(DataManager.GetDataManager().SetDataFromAPIResult(uddata));
                // Saved only after SetDataFromAPIResult finishes, so the file holds the
                // handed-over data.
                DataManager.GetDataManager().WriteSaveData(); // セーブ処理もここに入れておく

                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetButtonLeft("OK", () => { SceneChange("Title", FadeType.Now_Now); });
                popup.SetTexts("通知", "資料繼承完畢");
                // Stops here so the error branches below do not run after a success.
                yield break;
            }
            else if (req.requestData.errorType == MFRequestErrorType.SunServer || req.requestData.errorType == MFRequestErrorType.None)
            {
                TwoButtonPopup popup = TwoButtonPopup.Create();
                popup.SetButtonLeft("OK", () => { });
                // Response code "4141" gets the wrong-code message; any other code is shown in a
                // general error message.
                if (req.requestData.responseCode == "4141")
                {
                    popup.SetTexts("錯誤", "繼承代碼錯誤\n請再次確認");
                } else {
                    popup.SetTexts("錯誤", "意外的錯誤發生了\n" + req.requestData.responseCode.ToString());
                }
            }
            // Error types other than SunServer and None end here with no popup from this method.
            yield break;
        }

        /// <summary>
        /// 引継ぎやめるボタン処理
        /// </summary>
        public void CancelHandover()
        {
            SceneChange("Title", FadeType.Now_Now);
        }
        #endregion

    }
}
