/*
 * Character is one pooled glyph: a Layer holding a UILabel child plus background and underline
 * sprite children built by _Create. Create reuses the first entry of unusedPool or builds a new
 * one, records it in usedPool and lays it out with Initialize. Release resets it and moves it back
 * to unusedPool, so a created character must be released before it can be reused. Reserve
 * pre-builds instances parented under a shared PoolOfCharacter layer, and Terminate empties both
 * lists and destroys that layer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Character : Layer
    {
        /// <summary>
        ///   アルファ文字かどうかを判定する文字列を取得・設定する。
        /// </summary>
        public static string alphanumeric { get; set; }

        /// <summary>
        ///   アルファ文字が半角かどうか。
        /// </summary>
        public static bool isAlphanumericHalf { get; set; }

        /// <summary>
        ///   文字を取得・設定する。
        /// </summary>
        public string chara
        {
            get
            {
                return uiLabel.text;
            }
            set
            {
                // A longer string only logs an error and is still assigned, while Initialize
                // throws on any length other than one.
                if (value.Length > 1)
                    Debugger.Error("chara length is must 1");
                uiLabel.text = value;
            }
        }

        /// <summary>
        ///   サイズを取得する。
        /// </summary>
        public int size { get; private set; }

        /// <summary>
        ///   横幅を取得する。
        /// </summary>
        public float cellWidth { get; private set; }

        /// <summary>
        ///   高さを取得する。
        /// </summary>
        public float cellHeight { get; private set; }

        /// <summary>
        ///   ボールドかどうかを取得する。
        /// </summary>
        public bool isBold { get; private set; }

        /// <summary>
        ///   色を取得・設定する。
        /// </summary>
        public Color color { get { return uiLabel.color; } set { uiLabel.color = value; } }

        /// <summary>
        ///   アルファを取得・設定する。
        /// </summary>
        public float alpha
        {
            get
            {
                // Returns 0 when there is no label, and the setter does nothing in that case.
                if (uiLabel != null)
                    return uiLabel.alpha;
                return 0;
            }
            set
            {
                if (uiLabel == null) return;
                uiLabel.alpha = value;
            }
        }

        /// <summary>
        ///   奥行き値を取得・設定する。
        /// </summary>
        public int depth
        {
            get
            {
                return uiLabel.depth;
            }
            set
            {
                // The sprites sit one and two below the label, so the underline draws over the
                // background and the text over both; e.g. depth 10 gives label 10, underline 9 and
                // background 8.
                uiLabel.depth = value;
                underlineSprite.depth = value - 1;
                backgroundSprite.depth = value - 2;
            }
        }

        /// <summary>
        ///   背景色を取得・設定する。
        /// </summary>
        public Color background
        {
            get
            {
                return backgroundSprite.color;
            }
            set
            {
                // Setting a colour activates the background layer, which stays hidden after
                // _Create and Release.
                backgroundLayer.Activate();
                backgroundSprite.color = value;
            }
        }

        /// <summary>
        ///   下線色を取得・設定する。
        /// </summary>
        public Color underline
        {
            get
            {
                return underlineSprite.color;
            }
            set
            {
                underlineLayer.Activate();
                underlineSprite.color = value;
            }
        }

        /// <summary>
        ///   下線の太さを取得・設定する。
        /// </summary>
        public int underlineWidth
        {
            get
            {
                return underlineSprite.height;
            }
            set
            {
                underlineLayer.Activate();
                // The layer shifts by half the change in height, using float division so odd
                // changes give half pixels; e.g. going from 2 to 6 gives delta 4, and y rises by
                // 2.
                int delta = value - underlineSprite.height;
                underlineSprite.height = value;
                underlineLayer.y += delta / 2.0f;
            }
        }

        /// <summary>
        ///   UILabel。
        /// </summary>
        public UILabel uiLabel { get; private set; }

        /// <summary>
        ///   background sprite。
        /// </summary>
        public UISprite backgroundSprite { get; private set; }

        /// <summary>
        ///   underline sprite。
        /// </summary>
        public UISprite underlineSprite { get; private set; }

        /// <summary>
        /// White with zero alpha, so a reset background stays invisible even while its layer is
        /// active.
        /// </summary>
        public static readonly Color DEFAULT_BACKGROUND = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        public static readonly Color DEFAULT_UNDERLINE = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        /// <summary>
        /// Underline thickness that Release restores and that Initialize uses to place and size the
        /// underline.
        /// </summary>
        public const int DEFAULT_UNDERLINE_WIDTH = 2;

        /// <summary>
        /// Pixels by which the background and underline extend past the label on each side.
        /// </summary>
        public const int PADDING = 2;

        /// <summary>
        /// Parent for the characters built by Reserve; it is created lazily and destroyed by
        /// Terminate.
        /// </summary>
        private static Layer poolOfCharacter;

        /// <summary>
        /// Characters handed out by Create that have not yet been released.
        /// </summary>
        private static LinkedList<Character> usedPool = new LinkedList<Character>();

        /// <summary>
        /// Released characters waiting for reuse; Create takes from the front and Release appends
        /// at the back.
        /// </summary>
        private static LinkedList<Character> unusedPool = new LinkedList<Character>();

        public static UIFont FontImage = null;

        public Font font;

        private Layer labelLayer;

        private Layer backgroundLayer;

        private Layer underlineLayer;

        public static void Reserve(int num)
        {
            // Only the shortfall against the total already in both pools is built; e.g.
            // Reserve(10) with 3 used and 4 unused creates 3.
            num -= usedPool.Count + unusedPool.Count;
            if (num < 0)
                return;

            if (poolOfCharacter == null)
                poolOfCharacter = CreateLayer<Layer>("PoolOfCharacter");

            for (int i = 0; i < num; ++i)
            {
                Character character = _Create();
                poolOfCharacter.AddChild(character);
                // Release parks each new character in unusedPool; usedPool.Remove finds nothing
                // for it because it was never added there.
                character.Release();
            }
        }

        public static Character Create(string chara, int size, float cellWidth, float cellHeight, bool isBold, Color color)
        {
            Character character = null;
            if (unusedPool.Count > 0)
            {
                character = unusedPool.First.Value;
                unusedPool.RemoveFirst();
            }

            if (character == null)
                character = _Create();

            usedPool.AddLast(character);

            // Layout and activation happen here for reused and new characters alike.
            character.Initialize(chara, size, cellWidth, cellHeight, isBold, color);

            return character;
        }

        public static void Terminate()
        {
            // Only the pool layer and whatever is still under it are destroyed; characters
            // parented elsewhere stay in the scene after the lists are cleared.
            usedPool.Clear();
            unusedPool.Clear();
            if (poolOfCharacter != null)
            {
                GameObject.Destroy(poolOfCharacter.gameObject);
                poolOfCharacter = null;
            }
        }

        public virtual void Release()
        {
            z = y = x = 0;
            depth = 0;
            // The underlineWidth, background and underline setters each activate their layer, so
            // the two Deactivate calls below must come after them.
            underlineWidth = DEFAULT_UNDERLINE_WIDTH;
            background = DEFAULT_BACKGROUND;
            underline = DEFAULT_UNDERLINE;
            backgroundLayer.Deactivate();
            underlineLayer.Deactivate();
            Deactivate();
            // LinkedList.Remove searches the list, so each release takes time linear in the number
            // of characters in use.
            usedPool.Remove(this);
            unusedPool.AddLast(this);
        }

        public void StartAnimation()
        {
        }

        public void StopAnimation()
        {
        }

        /// <summary>
        /// Builds the label, background and underline child layers under a new Character and leaves
        /// both sprite layers inactive until a colour or width is set.
        /// </summary>
        private static Character _Create()
        {
            Character character = CreateLayer<Character>("Character");

            character.labelLayer = CreateLayer<Layer>("label");
            character.uiLabel         = character.labelLayer.gameObject.AddComponent<UILabel>();
			// ResizeFreely lets the label size itself to its glyph, and Initialize reads that size
			// through uiLabel.width and uiLabel.height.
			character.uiLabel.overflowMethod    = UILabel.Overflow.ResizeFreely;
            character.uiLabel.trueTypeFont = Setting.text.dynamicFont;
            character.AddChild(character.labelLayer);

            character.backgroundLayer = CreateLayer<Layer>("background");
            character.backgroundSprite = character.backgroundLayer.gameObject.AddComponent<UISprite>();
            character.AddChild(character.backgroundLayer);
            Utility.AddWhiteAtlas(character.backgroundSprite);

            character.underlineLayer = CreateLayer<Layer>("underline");
            character.underlineSprite = character.underlineLayer.gameObject.AddComponent<UISprite>();
            character.AddChild(character.underlineLayer);
            Utility.AddWhiteAtlas(character.underlineSprite);

            character.backgroundLayer.Deactivate();
            character.underlineLayer.Deactivate();

            return character;
        }

        private void Initialize(string chara, int size, float cellWidth, float cellHeight, bool isBold, Color color)
        {
            if (chara.Length != 1)
                throw new ScenarioEngineException("chara length is must 1");

            // Characters listed in alphanumeric take half the cell when isAlphanumericHalf is set;
            // e.g. a 32-wide cell becomes 16, and cellWidth later reports that halved value.
            if (isAlphanumericHalf && alphanumeric.Contains(chara))
                cellWidth = cellWidth / 2.0f;

            uiLabel.fontSize = size;
            if (isBold)
                uiLabel.fontStyle = FontStyle.Bold;
            else
                uiLabel.fontStyle = FontStyle.Normal;
            uiLabel.text      = chara;

            // Centres the label horizontally in the cell; e.g. cellWidth 16 gives x 8.
            labelLayer.x = cellWidth / 2.0f;
            labelLayer.y = 0.0f;

            // The background and underline start PADDING left of the label and span its width plus
            // PADDING on both sides.
            backgroundLayer.x = labelLayer.x - PADDING;
            backgroundLayer.y = labelLayer.y + PADDING;
            backgroundSprite.width = uiLabel.width + PADDING * 2;
            backgroundSprite.height = uiLabel.height + PADDING * 2;

            underlineLayer.x = labelLayer.x - PADDING;
            // Places the underline below the label; with label height 30 and PADDING 2, y = 2 - 15
            // - 1 = -14.
            underlineLayer.y = labelLayer.y + PADDING - uiLabel.height / 2.0f - DEFAULT_UNDERLINE_WIDTH / 2.0f;
            underlineSprite.width = uiLabel.width + PADDING * 2;
            underlineSprite.height = DEFAULT_UNDERLINE_WIDTH;

            this.chara = chara;
            this.size = size;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.isBold = isBold;
            this.color = color;

            // Activation comes last, so the character shows only once it is fully laid out.
            Activate();
        }
    }
}
