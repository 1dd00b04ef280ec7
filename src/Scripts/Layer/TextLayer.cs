/*
 * Lays characters out into left-aligned lines within a width limit, applying line-start and
 * line-end forbidden-character rules from Setting.text. Lines are kept in a list indexed by
 * currentLineNumber; AddLine stacks each new line below the earlier ones, and changing the base
 * sets the finished lines aside so later text starts fresh from the new base. AppendLeft positions
 * the characters first and only then parents them and records them so Clear can release them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
	public class TextLayer : Layer
	{
		public const string LINE_BREAK = "\n";

		public int maxWidth { get; protected set; }
		public int maxHeight { get; protected set; }

		public float baseX { get; private set; }
		public float baseY { get; private set; }
		
		/// <summary>
		/// Offset of the current line's next free slot from that line's start, or 0 before any line
		/// exists.
		/// </summary>
		public float nextX {
			get {
				if (lines.Count == 0) {
					return 0f;
				}
				return lines[currentLineNumber].nextX;
			}
		}
		
		public float nextY {
			get {
				if (lines.Count == 0) {
					return 0f;
				}
				return lines[currentLineNumber].baseY;
			}
		}
		
		public bool isAutoLineBreak { get; set; }
		
		public List<Character> characters { get; private set; }


		private int currentLineNumber;
		/// <summary>
		/// Line lists set aside when the base changes; their characters keep their positions while
		/// the new list starts from the new base.
		/// </summary>
		private List<List<Line>> unControlledLines = new List<List<Line>> ();
		private List<Line> lines = new List<Line> ();

		protected virtual void Awake ()
		{
			isAutoLineBreak = true;

			baseX = 0;
			baseY = 0;

			maxWidth = 0;
			maxHeight = 0;

			characters = new List<Character> ();
		} 

		public virtual void Initialize (int width, int height)
		{
			maxWidth = width;
			maxHeight = height;
		}
		
		/**
		 * Sets position of line first character. 
		 * Actually, the characters is created on directly under this layer. 
		 * This function doesn't affect to characters. 
		 */
		public void SetBase (float x, float y)
		{
			SetBaseX (x);
			SetBaseY (y);
		}

		public void SetBaseX (float x)
		{
			baseX = x;
			PushToUnControlledLines ();
		}

		public void SetBaseY (float y)
		{
			baseY = y;
			PushToUnControlledLines ();
		}

		public void SetAbsoluteBase (float x, float y)
		{
			SetAbsoluteBaseX (x);
			SetAbsoluteBaseY (y);
		}

		public void SetAbsoluteBaseX (float x)
		{
			// Converts an absolute position to layer coordinates: with the layer at x 100, an
			// absolute 150 sets a base of 50.
			SetBaseX (x - this.x);
		}

		public void SetAbsoluteBaseY (float y)
		{
			SetBaseY (y - this.y);
		}

		public void ResetBase ()
		{
			baseX = 0;
			baseY = 0;
		}

		public void AppendLeft (List<Character> characters)
		{
			for (var i=0; i<characters.Count; i++) {
				Character c = characters [i];

				// for displaying on current layer
				c.depth = -(int)this.z;
		
				if (lines.Count == 0) {
					AddLine ();
				}
				
				Line currentLine = lines [currentLineNumber];
				
				// Order of cases matters: a line break only opens a line; an overflowing
				// start-forbidden character is hung or pulled down with its predecessors; an
				// end-forbidden character that exactly fills the line is pushed down; anything
				// else wraps only on overflow.
				if (c.chara == LINE_BREAK) {
					AddLine ();
				} else if (currentLine.IsOver (c) && IsNotPermittedAtStartCharacter (c)) {
					// overしてる場合はoverしている文字を次の行にまわす
					if (currentLine.numOfHanging == 0) {
						// A line holds at most one hanging character past its width; AddLast
						// counts it, so the next such character takes the other branch.
						currentLine.AddLast (c);
					} else {
						Line l = AddLine ();

						// NGチェックが通るまでループ
						// 改行NGの可能性を考慮して残りを全部回す
						while (true) {
							// Moves trailing characters down one by one until one allowed at both
							// start and end has been moved, so c arrives with an ordinary
							// character before it unless the old line empties.
							if (currentLine.IsEmpty) {
								// currentLineが空になったら抜ける
								break;
							}
							Character tmpChar = currentLine.PopLast ();
							l.AddFirst (tmpChar);
							if (IsNotPermittedAtStartOrEndCharacter (tmpChar)) {
								continue;
							}
							break;
						}
						currentLine = l;
						currentLine.AddLast (c);
					}
				} else if (currentLine.becomeFull (c) && IsNotPermittedAtEndCharacter (c)) {
					// ここでの禁則処理は終端禁則なので行をoverさせて処理を行う。

					// 完結判定の場合は次の文字を見る必要があるために処理が変わる。
					Character next = (i == characters.Count - 1) ? null : characters [i + 1];
					// becomeFull means c fits but another of its width would not; if the following
					// character cannot start a line, c stays here so the pair is not split by a
					// wrap.
					if (next != null && IsNotPermittedAtStartCharacter (next)) {
						// 次の文字が行頭禁則処理の対象だったら、何も考えずに戻す
						currentLine.AddLast (c);
					} else {
						// 改行
						Line l = AddLine ();

						// 禁則処理を通過するまでループ
						while (true) {
							if (currentLine.IsEmpty) {
								// 空になったら抜ける。
								break;
							}
							// Peeks before popping so the first end-allowed character stays on the
							// old line; only the end-forbidden run moves down ahead of c.
							Character tmpChar = currentLine.Last ();
							if (IsNotPermittedAtEndCharacter (tmpChar)) {
								// も一回締め禁則処理の対象ならpopしてから入れてループ処理
								tmpChar = currentLine.PopLast ();
								l.AddFirst (tmpChar);
							} else {
								break;
							}
						}
						currentLine = l;
						currentLine.AddLast (c);
					}
				} else {
					// overしないようならそのまま格納。
					// overしていたら新しい行を取る。
					if (currentLine.IsOver (c)) {
						currentLine = AddLine ();
					}
	
					currentLine.AddLast (c);
				}
			}

			foreach (Character c in characters) {
				AddChild (c);
				this.characters.Add (c);
			}
		}

		public void NextLine ()
		{
			// No line is added while the current line's nextX has not passed baseX, e.g. right
			// after a previous break.
			if (nextX <= baseX) {
				// Do nothing.
				// Do not make a new line.
			} else {
				ForceNextLine ();
			}
		}

		public void ForceNextLine ()
		{
			AddLine ();
		}
		
		public virtual void Clear ()
		{
			ReleaseAllCharacters ();
			characters.Clear ();

			unControlledLines.Clear ();
			lines.Clear ();
			currentLineNumber = 0;
		}

		public Rect CalculateRect (List<Character> characters)
		{
			// Lays the characters out on a throwaway copy to measure them, then destroys the copy.
			TextLayer textAreaWithText = Instantiate (this) as TextLayer;
			textAreaWithText.Initialize (maxWidth, maxHeight);
			textAreaWithText.Clear ();
			textAreaWithText.AppendLeft (characters);

			float width = 0f;
			float minHeight = 0f;

			foreach (Character c in textAreaWithText.characters) {
				if (width < c.x + c.cellWidth) {
					width = c.x + c.cellWidth;
				}
				
				// y grows upward, so a character's bottom is y minus its height; the returned
				// Rect's height is the lowest bottom, zero or negative.
				if (minHeight > c.y - c.cellHeight) {
					minHeight = c.y - c.cellHeight;
				}
			}
			
			Layer.Destroy (textAreaWithText);
			
			return new Rect (0f, 0f, width, minHeight);
		}

		private void PushToUnControlledLines() {
			if (lines.Count == 0) {
				return;
			}
			unControlledLines.Add(lines);
			lines = new List<Line> ();
		}

		private void ReleaseAllCharacters ()
		{
			if (characters == null) {
				return;
			}
			foreach (Character c in characters) {
				c.Release ();
			}
		}

		private Line AddLine ()
		{
			// 次の行の高さ
			float nextY = baseY;
			// The first line sits at baseY; each later one goes below the last line's baseY by the
			// height of the nearest non-empty line, or by Setting.text.cellHeight if all are
			// empty, e.g. baseY -30 after a 30-high line gives -60.
			if (lines.Count > 0) {
				// 一番下まで
				nextY = lines [lines.Count - 1].baseY;
				// characterが存在しない行は高さをたさない。
				bool hasLine = false;
				for (int i = lines.Count - 1; i >= 0; i--) {
					Line tmpLine = lines [i];
					
					if (tmpLine.IsEmpty) {
						continue;
					}
					
					nextY -= tmpLine.height;
					hasLine = true;
					break;
				}

				if (!hasLine) {
					nextY -= Setting.text.cellHeight;
				}
			}

			Line line = new Line (maxWidth, baseX, nextY);
			lines.Add (line);

			currentLineNumber = lines.Count - 1;
		
			return line;
		}

		private static bool IsPermittedAtStartCharacter (Character c)
		{
			return !IsNotPermittedAtStartCharacter (c);
		}
		
		private static bool IsPermittedAtEndCharacter (Character c)
		{
			return !IsNotPermittedAtEndCharacter (c);
		}

		private static bool IsPermittedAtStartAndEndCharacter (Character c)
		{
			return !IsNotPermittedAtStartOrEndCharacter (c);
		}

		private static bool IsNotPermittedAtStartCharacter (Character c)
		{
			return Setting.text.notPermittedAtStartCharacters.Contains (c.chara);
		}
		
		private static bool IsNotPermittedAtEndCharacter (Character c)
		{
			return Setting.text.notPermittedAtEndCharacters.Contains (c.chara);
		}
		
		private static bool IsNotPermittedAtStartOrEndCharacter (Character c)
		{
			return IsNotPermittedAtStartCharacter (c) || IsNotPermittedAtEndCharacter (c);
		}

	}
}
