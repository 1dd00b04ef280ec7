/*
 * Offers Log, Error and Exception overloads for a message alone or with an object, array,
 * collection or dictionary, and each of these returns without producing any output. Private
 * helpers format values into a StringBuilder, one line per value, indented by three spaces per
 * depth level. They write fixed notes for null or empty input, and index or key arrows for
 * elements.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

namespace ScenarioEngine
{
	public static class Debugger
	{
		/// <summary>
		/// One indentation unit, repeated depth times by AddMessage.
		/// </summary>
		private const string STEP = "   ";
		private const string ARROW = " -> ";
		private const string NULL_STRING = "null!";
		private const string EMPTY_ARRAY = "array is empty!";
		private const string EMPTY_LIST = "list is empty!";
		private const string EMPTY_DICTIONARY = "dictionary is empty!";

		public static void Log(string message)
		{
		}

		public static void Log(string message, object item)
		{
		}

		public static void Log(string message, object[] item)
		{
		}

		public static void Log<T>(string message, ICollection<T> item)
		{
		}

		public static void Log<T1, T2>(string message, Dictionary<T1, T2> item)
		{
		}

		public static void Error(string message)
		{
		}

		public static void Error(string message, object item)
		{
		}

		public static void Error(string message, object[] item)
		{
		}

		public static void Error<T>(string message, ICollection<T> item)
		{
		}

		public static void Error<T1, T2>(string message, Dictionary<T1, T2> item)
		{
		}

		public static void Exception(string message)
		{
		}

		public static void Exception(string message, object item)
		{
		}

		public static void Exception(string message, object[] item)
		{
		}

		public static void Exception<T>(string message, ICollection<T> item)
		{
		}

		public static void Exception<T1, T2>(string message, Dictionary<T1, T2> item)
		{
		}

		/// <summary>
		/// Appends depth copies of STEP, then the message and a newline. For example, depth 2 puts
		/// six spaces before the text.
		/// </summary>
		private static void AddMessage(StringBuilder builder, int depth, string message)
		{
			for (var i = 0; i < depth; i++) {
				builder.Append(STEP);
			}
			builder.AppendLine(message);
		}

		private static StringBuilder ConvertObject(StringBuilder builder, int depth, object item)
		{
			// A null item gets the NULL_STRING note instead of a blank line from Convert.ToString.
			if (item == null) {
				AddMessage(builder, depth, NULL_STRING);
			} else {
				AddMessage(builder, depth, Convert.ToString(item));
			}
			return builder;
		}

		private static StringBuilder ConvertArray(StringBuilder builder, int depth, object[] item)
		{
			if (item == null) {
				AddMessage(builder, depth, NULL_STRING);
			} else if (item.Length == 0) {
				AddMessage(builder, depth, EMPTY_ARRAY);
			} else {
				for (var i = 0; i < item.Length; i++) {
					// Each element gets its own line as index, arrow and value, for example "0 ->
					// abc".
					AddMessage(builder, depth, i + ARROW + item[i]);
				}
			}
			return builder;
		}
		
		private static StringBuilder ConvertList<T>(StringBuilder builder, int depth, ICollection<T> item)
		{
			if (item == null) {
				AddMessage(builder, depth, NULL_STRING);
			} else if (item.Count == 0) {
				AddMessage(builder, depth, EMPTY_LIST);
			} else {			
				// ICollection has no indexer, so a counter numbers the lines in enumeration order.
				var i = 0;
				foreach (var message in item) {
					AddMessage(builder, depth, i + ARROW + Convert.ToString(message));
					i++;
				}
			}
			return builder;
		}

		private static StringBuilder ConvertDictionary<T1, T2>(StringBuilder builder, int depth, Dictionary<T1, T2> item)
		{
			if (item == null) {
				AddMessage(builder, depth, NULL_STRING);
			} else if (item.Count == 0) {
				AddMessage(builder, depth, EMPTY_DICTIONARY);
			} else {
				foreach (var entry in item) {
					// Entries are indented one level deeper than the null or empty notes, each
					// written as key, arrow and value.
					AddMessage(builder, depth + 1, Convert.ToString(entry.Key) + ARROW + Convert.ToString(entry.Value));
				}
			}
			return builder;
		}
	}
}
