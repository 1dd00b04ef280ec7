/*
 * Holds a chapter title and three per-paragraph string lists, which the constructor creates empty
 * so callers can append to them at once.
 */
using ScenarioEngine;
using System.Collections.Generic;

namespace Obnedor
{
	public class ChapterInfo
	{
		public string ChapterTitle;
		public List<string> ParagraphTitle;
		public List<string> ParagraphFile;
		public List<string> ParagraphWings;
		
		public ChapterInfo ()
		{
			ParagraphTitle = new List<string>();
			ParagraphFile = new List<string>();
			ParagraphWings = new List<string>();
		}
	}
}
