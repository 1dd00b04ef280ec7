/*
 * ContinuousTextLayer reveals a list of characters one at a time. AppendContinuously stores the
 * list, interval, callbacks and start time, hides every character, hands them to AppendLeft for
 * layout and then runs Update once. On each frame, Update works out from the elapsed time how many
 * characters should be visible, activates the new ones and passes each one with its index to
 * onAddChara. Once all are shown it resets its state and fires onFinish. Setting isSkip shows the
 * rest on the next Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScenarioEngine
{
    public class ContinuousTextLayer : TextLayer
    {
        /// <summary>
        ///   処理中かどうかを取得する。
        /// </summary>
        public bool isProcessing { get; private set; }

        /// <summary>
        ///   つめ送られているなら、この値に true を設定しておくとスキップします。
        /// </summary>
        public bool isSkip { get; set; }

        /// <summary>
        /// Holds the caller's list by reference, so that list is emptied when a reveal ends or when
        /// Clear runs.
        /// </summary>
        private List<Character> continuousCharacters = new List<Character>();

        private float startTime;

        private int previousIndex;

        private float interval;

        private Action onFinish;

        private Action<Character, int> onAddChara;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Initialize(int width, int height)
        {
            base.Initialize(width, height);
        }

        /// <summary>
        ///   文字列をレイヤーに、指定した間隔で左から順に追加する。
        /// </summary>
        /// <param name="characters">追加する文字列を指定する。</param>
        /// <param name="interval">時間間隔を指定する。</param>
        public void AppendLeftContinuously(List<Character> characters, float interval, Action onFinish)
        {
            AppendLeftContinuously(characters, interval, onFinish, null);
        }

        /// <summary>
        ///   文字列をレイヤーに、指定した間隔で左から順に追加する。
        /// </summary>
        /// <param name="characters">追加する文字列を指定する。</param>
        /// <param name="interval">時間間隔を指定する。</param>
        public void AppendLeftContinuously(List<Character> characters, float interval, Action onFinish, Action<Character, int> onAddChara)
        {
            AppendContinuously(characters, interval, onFinish, onAddChara);
        }

        public override void Clear()
        {
            base.Clear();
            continuousCharacters.Clear();
            isProcessing = false;
            isSkip = false;
            // Clearing drops onFinish without calling it.
            onFinish = null;
            onAddChara = null;
            previousIndex = 0;
            startTime = 0.0f;
        }

        private void Update()
        {
            if (continuousCharacters.Count == 0)
                return;

            var oldIndex = previousIndex;
            var newIndex = 0;

            if (isSkip)
            {
                newIndex = continuousCharacters.Count;
            }
            else
            {
                var now = Time.time - startTime;
                int i = 0;
                // With a zero or negative interval everything shows at once; otherwise, e.g.,
                // interval 0.05 with 0.12 seconds elapsed gives 2 characters.
                if (interval <= 0.0f)
                    i = continuousCharacters.Count;
                else
                    i = Mathf.FloorToInt(now / interval);

                // There is nothing new to add; at the start the elapsed time is 0, so the first
                // character appears after one interval.
                if (i <= oldIndex)
                    return;

                newIndex = i;
                // Clamped so that a late frame cannot run past the end of the list.
                if (newIndex > continuousCharacters.Count)
                    newIndex = continuousCharacters.Count;
            }
            var addedCharacters = continuousCharacters.Skip(oldIndex).Take(newIndex - oldIndex).ToList();
            previousIndex = newIndex;
            foreach (var chara in addedCharacters)
                chara.Activate();
            if (onAddChara != null)
            {
                // The indexes passed to onAddChara continue from oldIndex, matching each
                // character's position in the list.
                var index = oldIndex;
                foreach (var chara in addedCharacters)
                    onAddChara(chara, index++);
            }

            if (continuousCharacters.Count == newIndex)
            {
                isProcessing = false;
                isSkip = false;
                previousIndex = 0;
                continuousCharacters.Clear();
                // State is reset and onFinish is cleared before it is called, so the callback can
                // start a new reveal without its own onFinish being wiped.
                var onf = onFinish;
                onFinish = null;
                if (onf != null)
                    onf();
            }
        }

        private void AppendContinuously(List<Character> characters, float interval, Action onFinish, Action<Character, int> onAddChara)
        {
            // An empty list, or a reveal that is already running, calls onFinish at once and
            // ignores the new characters.
            if (characters.Count == 0 || isProcessing)
            {
                if (onFinish != null)
                    onFinish();

                return;
            }

            this.interval = interval;
            isProcessing = true;
            continuousCharacters = characters;
            startTime = Time.time;
            previousIndex = 0;
            this.onFinish = onFinish;
            this.onAddChara = onAddChara;

            foreach (var c in continuousCharacters)
                c.Deactivate();

            AppendLeft(continuousCharacters);
            // When the interval is zero or less, this immediate Update shows everything and fires
            // onFinish synchronously.
            Update();
        }
    }
}
