/*
 * Holds a shared label-based text display whose state is static, so every instance uses the same
 * buffer and flag. Awake registers the latest instance in TVRAM and builds the line buffer once;
 * Update clears the label whenever display is off.
 */
namespace Obnedor
{
    using UnityEngine;

    public class TextVRAM : MonoBehaviour
    {
        private static int LineMax = 30;
        public static TextVRAM TVRAM;
        /// <summary>
        /// Holds LineMax entries, each starting as an empty string.
        /// </summary>
        private static string[] lines;
        private static int WritePos = 0, DispPos = 0;
        private static UILabel LabelText;
        private static bool bDisp;

        public static void addText( string text )
        {
        }

		private static void init()
		{
			lines	= new string[ LineMax ];					
			for( int i = 0 ; i < LineMax ; i++ )
			{
				lines[ i ] = string.Empty;
			}
		}
		
		/// <summary>
		/// Only sets the flag, on the Windows player, and never clears it, so once it is on it
		/// stays on.
		/// </summary>
		private static void UpdateFlag()
		{
			// プラットフォームの情報より表示・非表示の制御を行う
			// エディタでは必ず非表示にする
			// すべて表示にするには以下の条件を無効にする
			if( Application.platform == RuntimePlatform.WindowsPlayer )
			{
				bDisp = true;
			}
		}
			
		/// <summary>
		/// コンポーネントアタッチ時
		/// </summary>
		void Awake()
		{
			UpdateFlag();
			TVRAM		= this;
			LabelText	= gameObject.GetComponent< UILabel >( );
			// The static buffer outlives instances, so a later Awake keeps the existing lines.
			if( lines == null)
			{
				init();
			}
		}

        void Start()
        {
            Update();
        }

		void Update()
		{
			// プラットフォームの情報より表示・非表示の制御を行う
			// エディタでは必ず非表示にする
			// すべて表示にするには以下の条件を無効にする
			UpdateFlag();
			
			if( !bDisp && LabelText != null)
			{
				LabelText.text = string.Empty;
			}
		}

		/// <summary>
		/// Reads the options, item counts and chapter progress from DataManager and sends them to
		/// addText one line each.
		/// </summary>
		public void OnWriteSaveStatus()
		{
			CommonManager cm = CommonManager.GetInstance();
			DataManager dm = cm.GetOptionManager<DataManager>();
			addText("----    Now Save Data    ----");
			if( true == dm.systemSaveData.AutoUseWing )
				addText("AutoUseWing ON");
			else
				addText("AutoUseWing OFF");
			if( true == dm.systemSaveData.Sound )
				addText("Sound ON");
			else
				addText("Sound OFF");
			addText("CrystalNum " + dm.limiterItems.CrystalNum);
			addText("StockWingNum " + dm.limiterItems.StockWingNum);
			addText("WingNum " + dm.limiterItems.WingNum);
			if( dm.limiterItems.OneTimeShopItem == true)
				addText("OneTimeShopItem ON");
			else
				addText("OneTimeShopItem OFF");
			addText("TopChapter " + dm.gameRootData.TopChapter);
			addText("TopParagraph " + dm.gameRootData.TopParagraph);

		}
    }
}
