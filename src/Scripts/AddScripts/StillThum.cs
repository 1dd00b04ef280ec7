/*
 * Gallery thumbnail with three states in status. 0 is unknown and hidden. 1 is unlockable for
 * CRYSTAL_USE crystals, set when any checkFlagNames flag exists. 2 is unlocked, set when
 * saveFlagName exists. Awake picks the state from the flags and Start shows the matching visuals.
 * Unlocking runs through unrockButton, a confirm popup and useCrystal, which charges crystals,
 * adds the save flag and plays openAnimation. view then opens IllustView; loadTexture is also used
 * by IllustView.
 */
using UnityEngine;

namespace Obnedor
{
    public class StillThum : MonoBehaviour
    {
        [SerializeField] private UITexture still;
        [SerializeField] private GameObject unLock;
        [SerializeField] private GameObject unknown;
        [SerializeField] private UICustomFontLabel crystalNum;
        [SerializeField] private GameObject unLockAnime;
        [SerializeField] private GameObject light;
        [SerializeField] private GameObject button;
        [SerializeField] private IllustView illustView;

        public string saveFlagName;
        public string[] checkFlagNames;
        public string[] stillNames;

        /// <summary>
        /// Resources folder, with trailing slash, prefixed to each still name by loadTexture.
        /// </summary>
        public const string basePath = "ScenarioResources/Image/backgrounds/";
        public const int CRYSTAL_USE = 60;

        private DataManager dataManager;
        private int status;

        #region MonoBehaviour
        // Use this for initialization
        void Awake()
        {
            dataManager = DataManager.GetDataManager();
            light.SetActive(false);
            status = 0;
            // The save flag wins over the check flags. Flags is read without a null check, so game
            // data must already be loaded.
            if (dataManager.gameRootData.Flags.ContainsKey(saveFlagName))
            {
                status = 2;
            }
            else
            {
                // A single matching check flag is enough to make the still unlockable.
                for (int i = 0; i < checkFlagNames.Length; i++)
                {
                    if (dataManager.gameRootData.Flags.ContainsKey(checkFlagNames[i]))
                    {
                        status = 1;
                        break;
                    }
                }
            }
        }
        // Use this for initialization
        void Start()
        {
            switch (status)
            {
                case 0:
                default:
                    unknown.SetActive(true);
                    unLock.SetActive(false);
                    still.gameObject.SetActive(false);
                    break;
                case 1:
                    unknown.SetActive(false);
                    unLock.SetActive(true);
                    crystalNum.text = CRYSTAL_USE.ToString();
                    still.gameObject.SetActive(true);
                    // The first still doubles as the thumbnail. State 1 keeps the texture's
                    // inspector colour until openAnimation tweens it to white.
                    still.mainTexture = loadTexture(stillNames[0]);
                    still.MakePixelPerfect();
                    break;
                case 2:
                    unknown.SetActive(false);
                    unLock.SetActive(false);
                    still.gameObject.SetActive(true);
                    still.mainTexture = loadTexture(stillNames[0]);
                    still.MakePixelPerfect();
                    still.color = Color.white;
                    break;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
        #endregion

        #region UI

        public void openAnimation()
        {
            // The light grows over t1. After a t1 delay, the still fades to white while the button
            // and lock art shrink over t2, so the whole effect lasts 1 second.
            float t1 = 0.5f;
            float t2 = 0.5f;
            // Set before the tweens so view works even while the animation plays.
            status = 2;
            light.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            light.SetActive(true);
            var twScale = TweenScale.Begin(light, t1, new Vector3(5f, 5f, 1f));
            var twColor = TweenColor.Begin(still.gameObject, t2, Color.white);
            twColor.delay = t1;
            twScale = TweenScale.Begin(button, t2, new Vector3(0.01f, 0.01f, 1f));
            twScale.delay = t1;
            twScale = TweenScale.Begin(unLockAnime, t2, new Vector3(0.01f, 0.01f, 1f));
            twScale.delay = t1;
            // Bound by name to the last delayed tween, so the lock overlay is removed when the
            // effect ends.
            twScale.AddOnFinished(new EventDelegate(this, "openAnimationEnd"));
        }
        private void openAnimationEnd()
        {
            unLock.SetActive(false);
        }

        /// <summary>
        /// Acts only in state 1. Enough crystals gives a confirm popup, and too few gives a notice.
        /// </summary>
        private void unrockButton()
        {
            if (status == 1)
            {
                if (dataManager.limiterItems.CrystalNum >= CRYSTAL_USE)
                {
                    var popup = TwoButtonPopup.Create();
                    popup.SetTexts("!確認!", string.Format("將需要{0}個藍寶石", CRYSTAL_USE));
                    popup.SetButtonLeft("OK", () =>
                    {
                        useCrystal();
                    });
                    popup.SetButtonRight("取消", () =>
                    {
                    });
                }
                else
                {
                    var popup = TwoButtonPopup.Create();
                    popup.SetTexts("藍寶石不足", string.Format("將需要{0}個藍寶石", CRYSTAL_USE));
                    popup.SetButtonLeft("OK", () =>
                    {
                    });
                }
            }
        }

        private void useCrystal()
        {
            // On failure the player is sent to the Splash scene and the still stays locked.
            if (dataManager.UseCrystalStill())
            {
                // Adding the save flag makes Awake read state 2 the next time these flags are
                // checked.
                dataManager.gameRootData.Flags.Add(saveFlagName, "1");
                openAnimation();
            }
            else
            {
                SceneBase splashScene = ObnedorTools.FindObject<SceneBase>();
                splashScene.SceneChange("Splash", FadeType.Now_Now);
            }
        }

        #endregion

        #region static

        /// <summary>
        /// Example: "x.jpg" loads basePath plus "x". Returns null when neither a Texture nor a
        /// TextAsset exists at that path.
        /// </summary>
        public static Texture loadTexture(string fn)
        {
            Resources.UnloadUnusedAssets();
            Texture tex;
            string path = StillThum.basePath + fn;
            int idx = path.LastIndexOf('.');
            if (idx > 0)
            {
                path = path.Substring(0, idx);
            }
            tex = Resources.Load(path, typeof(Texture)) as Texture;
            if (tex == null)
            {
                TextAsset textData = Resources.Load(path, typeof(TextAsset)) as TextAsset;
                if (textData != null)
                {
                    Texture2D tex2D = new Texture2D(0, 0, TextureFormat.RGB24, false);
                    tex2D.LoadImage(textData.bytes);
                    tex = tex2D;
                }
            }
            return tex;
        }
        #endregion
        /// <summary>
        /// Opens the viewer only for an unlocked still.
        /// </summary>
        public void view()
        {
            if (status == 2)
            {
                illustView.init(this);
            }
        }
    }
}
