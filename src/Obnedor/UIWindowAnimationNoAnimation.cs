/*
 * Window animation that shows no effect. Open and close each yield a single null and then end, so
 * they finish after one step without animating.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor
{
    /// <summary>
    /// アニメーションを再生しない
    /// </summary>
    public class UIWindowAnimationNoAnimation : WindowAnimationBase
    {
        public override void Initialize()
        {
            // 初期化処理はなし
        }

        public override IEnumerator OpenAnimation()
        {
            // アニメーションは再生しない
            yield return null;
        }

        public override IEnumerator CloseAnimation()
        {
            // アニメーションは再生しない
            yield return null;
        }
    }
}
