/*
 * Checks for and restores undelivered store purchases through the PaymentManager on the same
 * object. It reports the outcome in status and in a finished flag that callers poll with isFinish
 * before calling DestroyObject. Start checks connectivity, asks for the number of restorable
 * items, then restores, reports that nothing needs restoring, or records an error. bSilent
 * suppresses every dialog, bDispAtExist skips the confirmation, and bForce makes failures in
 * non-silent mode go to the Splash scene. A successful restore refreshes the main status before
 * finishing.
 */
using UnityEngine;
using System.Collections;
using Obnedor;

namespace Obnedor
{
    public class RestorePopup : MonoBehaviour
    {
        /// <summary>
        /// Outcome codes left in status. The value stays Non until a path through Start, Error or
        /// FinishOperation sets one.
        /// </summary>
        public enum Status
        {
            Non,
            NetworkError,
            GetNumberError,
            NotNeedRestore,
            RestoreSuccess,
            RestoreError,
        }

        private const string PrefabPath = "Prefabs/Popup/RestorePopup";

        private SceneBase sceneBase;

        /// <summary>
        /// Set only by Finished.
        /// </summary>
        private bool bFinish = false;

        private bool bDispAtExist = false;
        
        /// <summary>
        /// Defaults to true, but Create always overwrites it through setInitParam.
        /// </summary>
        private bool bForce = true;

        private bool bSilent = false;

        private PaymentManager paymentManager;

        public Status status = Status.Non;

        /// <summary>
        /// setInitParam runs right after instantiation, and Start runs later, so the flags are in
        /// place when Start reads them.
        /// </summary>
        public static RestorePopup Create(GameObject top, bool _bDispAtExist, bool _bForce, bool _bSilent)
        {
            RestorePopup instance = ObnedorTools.CreateFromResourcePrefabInParent<RestorePopup>(PrefabPath, top);
            instance.setInitParam(_bDispAtExist, _bForce, _bSilent);

            return instance;
        }

        private void setInitParam(bool _bDispAtExist, bool _bForce, bool _bSilent)
        {
            bDispAtExist = _bDispAtExist;
            bForce = _bForce;
            bSilent = _bSilent;
        }

        private void Awake()
        {
            bFinish = false;
            status = Status.Non;
            // The PaymentManager has to sit on the same prefab object.
            paymentManager = this.gameObject.GetComponent<PaymentManager>();

            sceneBase = ObnedorTools.FindObject<SceneBase>();
        }

        private IEnumerator Start()
        {
            // Without connectivity and with bForce off, this check is skipped and the count query
            // is attempted anyway.
            if (!MFRequest.isConnected && bForce)
            {
                status = Status.NetworkError;
                if (bSilent)
                {
                    Finished();
                }
                else
                {
                    TwoButtonPopup TW = TwoButtonPopup.Create();
                    TW.SetTexts("通知", "發生了通信錯誤\n請確認是否在可通信的狀態");
                    TW.SetButtonRight("OK", () =>
                    {
                        // OK goes to Splash. status is NetworkError, but Finished is not called on
                        // this path.
                        sceneBase.SceneChange("Splash", FadeType.Now_Now);
                    });
                }
                yield break;
            }

            Indicator.Show(30);
            yield return new WaitForSeconds(0.5f);
            paymentManager.GetRestoreItemNum();
            // Polls each frame until the manager leaves GettingRestoreNum. Any state other than
            // GetRestoreNumSuccess is then recorded as GetNumberError.
            while (paymentManager.state == PaymentManager.State.GettingRestoreNum)
            {
                yield return null;
            }
            Indicator.Stop();


            if (paymentManager.state == PaymentManager.State.GetRestoreNumSuccess)
            {
                DeviceConsole.Log("restore num = " + paymentManager.actionMessage);
                // actionMessage carries the count as text. For example, "2" leads to a restore and
                // "0" to NotNeedRestore.
                if (paymentManager.actionMessage.ToInt() > 0)
                {
                    if (bSilent)
                    {
                        StartRestore();
                    }
                    else if (bDispAtExist)
                    {
                        StartRestore();
                    }else{
                        TwoButtonPopup TW = TwoButtonPopup.Create();
                        TW.SetTexts("通知","有未能正常交付的已購入Item(金羽毛等)\n將恢復購入情報");
                        // The restore starts only when the player presses this confirmation
                        // button.
                        TW.SetButtonLeft("是的", StartRestore);
                    }
                }
                else
                {
                    status = Status.NotNeedRestore;
                    if (bSilent)
                    {
                        Finished();
                    }
                    else if (bDispAtExist)
                    {
                        Finished();
                    }
                    else
                    {
                        TwoButtonPopup TW = TwoButtonPopup.Create();
                        TW.SetTexts("通知", "並無未交付的Item");
                        // Here Finished waits for the player's OK, whereas silent or bDispAtExist
                        // runs finish at once.
                        TW.SetButtonLeft("OK", Finished);
                    }
                }
            }else{
                status = Status.GetNumberError;
                Finished();
            }
        }

        private void StartRestore()
        {
            StartCoroutine(StartRestoreBody());
        }

        private IEnumerator StartRestoreBody()
        {
            Indicator.Show(30);
            // Error is registered as the failure callback before the restore starts, so failures
            // are handled there and not by the state check below.
            paymentManager.Error = Error;
            paymentManager.Restore_StoreKit();
            yield return null;
            while (paymentManager.state == PaymentManager.State.Restoreing)
            {
                yield return null;
            }

            // If polling ends in any state other than Restored, this method does nothing more, and
            // finishing depends on the Error callback.
            if (paymentManager.state == PaymentManager.State.Restored)
            {
                Indicator.Stop();
                if (bSilent)
                {
                    FinishedAndMainstatus();
                }
                else
                {
                    TwoButtonPopup TW = TwoButtonPopup.Create();
                    TW.SetTexts("通知", "已自動恢復購入情報\n持有的Item情報正常");
                    TW.SetButtonLeft("OK", FinishedAndMainstatus);
                }
            }
        }

        private void Error()
        {
            Indicator.Stop();
            status = Status.RestoreError;
            string errorMessage = paymentManager.actionMessage;
            // Silent mode skips the dialog and goes straight to GotoTop, which then only finishes.
            if (bSilent)
            {
                GotoTop();
            }
            else
            {
                TwoButtonPopup TW = TwoButtonPopup.Create();
                TW.SetTexts("注意", errorMessage);
                TW.SetButtonRight("OK", GotoTop);
            }
        }

        /// <summary>
        /// Only a non-silent forced run leaves for Splash. Silent or non-forced runs just finish,
        /// keeping whatever status the caller set.
        /// </summary>
        private void GotoTop()
        {
            Indicator.Stop();
            if (bSilent)
            {
                Finished();
            }
            else
            {
                if (!bForce)
                {
                    Finished();
                }
                else
                {
                    ObnedorTools.FindObject<SceneBase>().SceneChange("Splash", FadeType.Now_Now);
                }
            }
        }

        private void Finished()
        {
            bFinish = true;
        }

        private void FinishedAndMainstatus()
        {
            StartCoroutine(FinishOperation());
        }

        /// <summary>
        /// status is set to RestoreSuccess before the refresh. In silent mode it becomes
        /// NetworkError if the refresh's error flags contain any of NotConnect, Http, SunServer or
        /// InvalidJSON; each bit is tested separately, so a combined value also matches. Non-silent
        /// mode uses the forced refresh and ignores its result.
        /// </summary>
        private IEnumerator FinishOperation()
        {
            status = Status.RestoreSuccess;
            if (bSilent)
            {
                APICallMainStatus api = this.gameObject.AddComponent<APICallMainStatus>();
                yield return StartCoroutine(api.Call());

				if ((api.RequestErrorType & MFRequestErrorType.NotConnect) == MFRequestErrorType.NotConnect ||
					(api.RequestErrorType & MFRequestErrorType.Http) == MFRequestErrorType.Http ||
					(api.RequestErrorType & MFRequestErrorType.SunServer) == MFRequestErrorType.SunServer ||
					(api.RequestErrorType & MFRequestErrorType.InvalidJSON) == MFRequestErrorType.InvalidJSON ) {

					this.status = Status.NetworkError;

				}

            }
            else
            {
                APICallForceMainStatus api = this.gameObject.AddComponent<APICallForceMainStatus>();
                yield return StartCoroutine(api.Call());
            }
            Finished();
        }

        public bool isFinish()
        {
            return bFinish;
        }

        public void DestroyObject()
        {
            Destroy(this.gameObject);
        }
    }
}
