/*
 * A Layer with public width, height and padding fields, plus empty virtual hooks for subclasses to
 * override at the start and end of a selection.
 */
using System;

namespace ScenarioEngine
{
    public class Selection : Layer
    {
        /// <summary>
        ///   横幅を取得する。
        /// </summary>
        public float width;

        /// <summary>
        ///   高さを取得する。
        /// </summary>
        public float height;

        public UnityEngine.Vector2 padding;

        public virtual void OnStartSelection(Layer parent, string text, Action callback, int maxSelection, int index)
        {
        }

        public virtual void OnEndSelection()
        {
        }
    }
}
