/*
 * A chapter button in the chapter-jump list. At Start it takes the jump target's prefix as a flag
 * name, shows the open or closed art and an optional icon, and greys the label when locked. On
 * click it builds a two-button popup that warns, refuses, or charges crystals and jumps. Awake
 * disables the collider, and in the shown code it is re-enabled by touchEnabled, which a parent
 * list calls. Clicks are therefore ignored until the list enables touch.
 */
using UnityEngine;
using System;

namespace Obnedor
{
    public class ChapterColumn : touchEnabledBase
    {
        /// <summary>
        /// Crystal cost shown in the confirm text and compared against CrystalNum before offering
        /// the paid jump.
        /// </summary>
        public const int USE = 150;
        [SerializeField] private UILabel label;
        [SerializeField] private GameObject open;
        [SerializeField] private GameObject close;
        [SerializeField] private GameObject still;
        [SerializeField] private GameObject chara;
        [SerializeField] private GameObject nmbl;
        [SerializeField] private GameObject rcat;
        [SerializeField] private BoxCollider buttonCollider;
        [SerializeField] private optionicon icon;
        [SerializeField] private bool illust;
        /// <summary>
        /// Target handed to ParagraphJumpPopup.JumpParagraph; the text before its first '.' also
        /// names the unlock flag in Start.
        /// </summary>
        public string jump;

        public enum optionicon
        {
            none,
            chara,
            nmbl,
            rcat,
        }

        private DataManager dataManager;
        private bool opened = false;
        private bool free = false;


        #region MonoBehaviour
        /// <summary>
        /// Hides all three option icons so that Start turns on at most the one chosen by icon.
        /// </summary>
        void Awake()
        {
            dataManager = DataManager.GetDataManager();
            chara.SetActive(false);
            nmbl.SetActive(false);
            rcat.SetActive(false);

            buttonCollider.enabled = false;
        }


        // Use this for initialization
        void Start()
        {
            string flag;
            // Example: jump "a.b" gives flag "a". With no '.', or a '.' at index 0, the whole
            // string is used.
            int index = jump.IndexOf('.');
            if (index > 0)
            {
                flag = jump.Substring(0, index);
            }
            else
            {
                flag = jump;
            }

            // This one chapter is treated as both opened and free, so click shows the new-game
            // warning instead of charging crystals.
            if (flag == "main/nm_000")
            {
                opened = true;
                free = true;
            }
            else
            {
                // Other chapters count as opened when the flag "_se_cp_" plus the prefix exists in
                // the game flags.
                opened = isFlagExist("_se_cp_" + flag);
            }
            open.SetActive(opened);
            close.SetActive(!opened);

            still.SetActive(illust);
            
            switch (icon)
            {
                case optionicon.none:
                    break;
                case optionicon.chara:
                    chara.SetActive(true);
                    break;
                case optionicon.nmbl:
                    nmbl.SetActive(true);
                    break;
                case optionicon.rcat:
                    rcat.SetActive(true);
                    break;
            }

            if (opened == false) label.color = Color.gray;
        }

        // Update is called once per frame
        void Update()
        {


        }
        #endregion

        #region UI
        /// <summary>
        /// Tests key presence only; the flag's value is ignored. A missing root data or a null
        /// Flags table counts as absent rather than throwing.
        /// </summary>
        public bool isFlagExist(string flagName)
        {
            if (dataManager.gameRootData == null)
            {
                return false;
            }
            if (dataManager.gameRootData.Flags == null)
            {
                return false;
            }
            if (dataManager.gameRootData.Flags.ContainsKey( flagName) == false)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region touchEnabledBase
        public override void touchEnabled()
        {
            buttonCollider.enabled = true;
        }

        public override void touchDisabled()
        {
            buttonCollider.enabled = false;
        }
        #endregion

        #region UI
        /// <summary>
        /// Branches in order: free chapter, then locked chapter, then too few crystals, then a paid
        /// confirm. A free chapter skips the crystal check entirely.
        /// </summary>
        public void click()
        {
            var popup = TwoButtonPopup.Create();
            if (free)
            {
                popup.SetTexts("章節移動", "如果開始「New Game」的話自動保存的內容將會消失，\n可以嗎?");
                popup.SetButtonLeft("是的", () =>
                {
                    ParagraphJumpPopup.JumpParagraph( 0, 0, jump, 0);
                });
                popup.SetButtonRight("不", () =>
                {
                });
            }
            else if (opened == false)
            {
                popup.SetTexts("!確認!", "有鑰匙孔的按鈕、\n只要閱讀了對應的章節後\n便將開放!\n\n在此之前請稍候");
                popup.SetButtonLeft("OK", () =>
                {
                });
            }
            else if (dataManager.limiterItems.CrystalNum < USE)
            {
                string msg = string.Format("將需要{0}個藍寶石", USE);
                popup.SetTexts("藍寶石不足", msg);
                popup.SetButtonLeft("OK", () =>
                {
                });
            }
            else
            {
                string msg = string.Format("將移動到指定的章節\n\n使用本功能、\n將需要{0}個藍寶石\n使用藍寶石嗎?", USE);
                popup.SetTexts("章節移動", msg);
                popup.SetButtonLeft("是的", () =>
                {
                    // If UseCrystalJamp reports failure, the player is sent to the Splash scene
                    // instead of jumping.
                    if (dataManager.UseCrystalJamp())
                    {
                        ParagraphJumpPopup.JumpParagraph( 0, 0, jump, 0);
                    }
                    else
                    {
                        SceneBase splashScene = ObnedorTools.FindObject<SceneBase>();
                        splashScene.SceneChange("Splash", FadeType.Now_Now);
                    }
                });
                popup.SetButtonRight("不", () =>
                {
                });
            }
        }
        #endregion
    }
}
