using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine
{
	/*
	 * 行
	 * 続き文字列同士で要素を管理することで、左詰のtextを実現する
	 */
	internal class Line
	{
		// 1行の最大の長さ
		private int width;


		/**
		 * 左から右に向かって格納していくこと。
		 */
		public Line (int width, float baseX, float baseY)
		{
			// The width caps nextX. Character positions are absolute, starting from baseX.
			this.width = width;

			this.baseX = baseX;
			this.baseY = baseY;
			characters = new LinkedList<Character> ();
		}

		// 開始場所X
		public float baseX { get; private set; }

		/**
		 * switchline cause the control problem in line position.
		 * Because, the switchline doesn't notice to Line, then Line keep baseY.
		 * So, we need to control baseY on TextLayer.
		 * Line have to offer the api to change baseY because TextLayer can't touch characters directly.
		 */
		public float baseY { get; private set; }

		/*
		 * 加算する文字sがどのくらい入るか。
		 * 左からの大きさ。
		 * 直接変更禁止。関数に任せる。
		 */
		public float nextX { get; private set; }
		
		// この行の高さを表してる。配下のキャラで一番高いものが入る
		public float height { get; private set; }

		/// <summary>
		/// Counts characters added while the line was already over its width. Each pop lowers it,
		/// never below zero, whichever character leaves.
		/// </summary>
		public int numOfHanging { get; private set; }

		/**
		 * Strings of the Line.
		 * You can't add character directly. 
		 */
		public LinkedList<Character> characters { get; private set; }

		public void AddLast (Character c)
		{
			if (c == null) {
				return;
			}

			// Checked against nextX before this character is counted.
			if (IsOver(c)) {
				numOfHanging++;
			}

			characters.AddLast (c);
			// With baseX 10 and nextX 48, the character is placed at x 58.
			c.vec2 = new Vector2 (baseX + nextX, baseY);
			nextX += c.cellWidth;
			UpdateHeight (c);
		}

		public void AddFirst (Character c)
		{
			if (c == null) {
				return;
			}

			if (IsOver(c)) {
				numOfHanging++;
			}

			// Existing characters shift right by the new width so the new one can take baseX.
			foreach (Character tmp in characters) {
				tmp.x += c.cellWidth;
			}

			characters.AddFirst (c);
			c.vec2 = new Vector2 (baseX, baseY);
			nextX += c.cellWidth;
			UpdateHeight (c);
		}

		public Character PopFirst ()
		{
			if (IsEmpty) {
				return null;
			}
			
			Character first = characters.First.Value;
			characters.RemoveFirst ();
			
			if (numOfHanging > 0) {
				numOfHanging--;
			}

			// Height is rebuilt from the characters that remain, so an empty line gets 0.
			height = 0;
			foreach (Character tmp in characters) {
				tmp.x -= first.cellWidth;
				UpdateHeight (tmp);
			}

			nextX -= first.cellWidth;

			return first;
		}

		public Character PopLast ()
		{
			if (IsEmpty) {
				return null;
			}
			
			Character last = Last();
			characters.RemoveLast();
			
			if (numOfHanging > 0) {
				numOfHanging--;
			}

			nextX -= last.cellWidth;

			height = 0;
			foreach (Character tmp in characters) {
				UpdateHeight (tmp);
			}

			return last;
		}

		// doesn't include end position
		public bool IsOver (Character c)
		{
			if (c == null) {
				return false;
			}

			// With width 100, nextX 80 and cell 24, the total is 104 and the character is over. A
			// total of exactly 100 still fits.
			return (nextX + c.cellWidth) > width;
		}

		public bool IsFull {
			get {
				if (characters.Count == 0) {
					return false;
				}
				// Tests the last character again against a nextX that already includes it.
				return IsOver(characters.Last.Value);
			}
		}

		public bool becomeFull (Character c)
		{
			if (c == null) {
				return false;
			}

			// True when c fits but a second cell of the same width would not. With width 100,
			// nextX 60 and cell 24: 84 <= 100 and 108 > 100.
			return (nextX + c.cellWidth <= width) && (width < nextX + (c.cellWidth*2));
		}

		public Character Last ()
		{
			if (IsEmpty) {
				return null;
			}
			return characters.Last.Value;
		}

		public bool IsEmpty {
			get {
				return characters.Count == 0;
			}
		}

		private void UpdateHeight (Character c)
		{
			// Keeps the tallest cell seen.
			if (height <= c.cellHeight) {
				height = c.cellHeight;
			}
		}
	}
}
