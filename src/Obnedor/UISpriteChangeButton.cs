/*
 * Changes a sprite's image to a preset sprite name when clicked, and can optionally resize the
 * sprite to the new image's native size.
 */
namespace Obnedor
{
    using UnityEngine;

    /// <summary>
    /// ボタンが押されたら、指定のスプライトに変更する<see cref="UISprite"/>コンポーネント
    /// </summary>
    [AddComponentMenu("NGUIExtends/Sprite Change Button")]
    public class UISpriteChangeButton : MonoBehaviour
    {
        /// <summary>
        /// 演出を行うSpriteコンポーネント
        /// </summary>
        public UISprite sprite;

        /// <summary>
        /// スプライトを変更した際に、Spriteを原寸大にするか
        /// </summary>
        public bool makePixelPerfect;

        /// <summary>
        /// 変更するスプライトのName
        /// </summary>
        public string spriteName = string.Empty;

        /// <summary>
        /// ボタンを押されたら実行する処理
        /// </summary>
        private void OnClick()
        {
            // An unassigned sprite or an empty name leaves the sprite unchanged, so with the
            // default empty spriteName the component does nothing until a name is set.
            if (sprite != null && !string.IsNullOrEmpty(spriteName))
            {
                // スプライトを変更
                sprite.spriteName = spriteName;

                // スプライトのサイズを原寸大に変更する
                if (makePixelPerfect)
                {
                    // Runs after the name is changed, so the size is taken from the new sprite.
                    sprite.MakePixelPerfect();
                }
            }
        }
    }
}
