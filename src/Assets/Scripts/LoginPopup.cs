/*
 * Runs the daily login bonus presentation when the saved bonus value is 0 or more. Opening the
 * window shows a start object, and a start action hides it and spins the reel to that value.
 * Closing the window resets the bonus to -1, consumes the daily wing flag and shows a notice
 * naming the reel's item. A negative bonus value closes the window immediately, without animation.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class LoginPopup : MonoBehaviour
    {

        [SerializeField]
        private UIWindow window;

        //STARTオブジェクト
        [SerializeField]
        private GameObject startObject;

        //リール
        [SerializeField]
        private Reel reel;

        // Use this for initialization
        void Awake()
        {

            //ログインボーナス
            if (DataManager.GetDataManager().systemSaveData.LoginBounus >= 0) {
                //タイトル出すぜ
                window.onOpenFinish += startAnimation;
                // Both handlers are attached in Awake, so they are in place before the window
                // finishes opening.
                window.onCloseFinish += result;
            }else{
                window.Close(UIWindow.AnimationType.NoAnimation);
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void startAnimation(GameObject g)  {
            startObject.SetActive(true);
        }

        public void reelStartAnimation()  {
            startObject.SetActive(false);
            // The saved bonus value is passed straight to the reel as its target.
            reel.AnimetionStart(DataManager.GetDataManager().systemSaveData.LoginBounus);
        }

        public void result(GameObject g)  {
            DataManager dataManager = DataManager.GetDataManager();
            // -1 marks the bonus as taken, so the next Awake closes the popup at once.
            dataManager.systemSaveData.SetLoginBouns(-1);
            dataManager.systemSaveData.ConsumeGainDailyWingFlag();

            TwoButtonPopup TW = TwoButtonPopup.Create();
            TW.SetTexts("通知", "Login Bounus!\n\n"+ reel.getItemName() +"\n\n\n今日的金羽毛補充了");
            TW.SetButtonLeft("OK",
                           ()=> { dataManager.systemSaveData.SetNowTimeForForceGoTitle();});


        }
    }
}
