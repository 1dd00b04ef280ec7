/*
 * A form for entering a present code. Present shows a notice when the label is empty or still
 * holds the text it had at Awake. Otherwise it forwards the code by SendMessage to the target
 * object and method name set with SetPresentBack. SetTexture swaps the icon texture.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
    public class PresentPopup : MonoBehaviour
    {
        [SerializeField]
		private UILabel PresentCode;

		[SerializeField]
		private UITexture Icon;

		private CommonManager commonManager;

        private string defaultPresentString = string.Empty;


        void Awake()
        {
            // The prefab's initial label text is kept as the placeholder that Present compares
            // against.
            this.defaultPresentString = this.PresentCode.text;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

		// プレゼント送信後の呼び出し先
		private GameObject PresentBack;
		// 呼び出すメッセージ
		private string CallMessage;

		// プレゼントボタンが押されたら
		public void Present()
		{
			if ( string.IsNullOrEmpty(this.PresentCode.text) || this.PresentCode.text == this.defaultPresentString)
			{
				TwoButtonPopup TW = TwoButtonPopup.Create();
				TW.SetTexts("通知", "請輸入禮物代碼");
				TW.SetButtonLeft("OK", ()=>
				{
				});
			}else{
				// プレゼントを送る
				if(PresentBack != null)
				{
					// Nothing is sent if SetPresentBack was never called.
					PresentBack.SendMessage(CallMessage, this.PresentCode.text);
				}
			}
		}

		// Texture生成時に送られてくる
		public void SetTexture(Texture tex)
		{
			this.Icon.mainTexture = tex;
			// A new material is built from the icon's current shader after the texture is
			// assigned.
			this.Icon.material = new Material(Icon.shader );
		}

		// プレゼント送信後の呼び出し先を設定する
		public void SetPresentBack(GameObject preBack, string mess)
		{
			PresentBack = preBack;
			CallMessage = mess;
		}

		// ポップアップが閉じたとき
		public void OnClose()
		{
		}

    }
}
