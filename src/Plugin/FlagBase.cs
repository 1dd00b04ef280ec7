/*
 * Holds the shared flag logic. Update applies equal, plus or minus to a flag, and a missing flag
 * counts as "0". DoIfElse takes tokens from the actor up to the FlagEnd that matches the running
 * FlagChecker, tracking nesting. It splits them at a top-level FlagElse and puts back into the
 * token stream only the branch that Compare selects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ScenarioEngine.Plugin
{
	public class FlagBase : Plugin
	{
		public const string GLOBAL = "global";
		public const string SLOT = "slot";

		//flag operator
		public const string EQUAL = "equal";
		public const string GT = "gt";
		public const string LT = "lt";

		public const string PLUS = "plus";
		public const string MINUS = "minus";

		protected const string DEFAULT_VALUE = "0";

		public FlagBase(Actor actor) : base(actor) { }

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
		}

		protected void Update(Dictionary<string, string> option, Actor.SystemOption systemOption, Dictionary<string, string> flags)
		{
			var name      = option["def"];
			var op        = option["op"];
			var val       = option["v"];
			var saveValue = DEFAULT_VALUE;

			if( flags.ContainsKey(name) ) {
				saveValue = flags[name];
			}

			// Both values are parsed before the switch, so even EQUAL throws a FormatException for
			// non-numeric text. For plus, a saved "3" and v "2" give "5".
			int intSaveValue = Convert.ToInt32(saveValue);
			int intValue     = Convert.ToInt32(val);

			switch( op ) {
			case EQUAL:
				saveValue = val;
				break;
			case PLUS:
				intSaveValue += intValue;
				saveValue = intSaveValue.ToString();
				break;
			case MINUS:
				intSaveValue -= intValue;
				saveValue = intSaveValue.ToString();
				break;
			default:
				throw new ScenarioEngineException("Error in FlagOperation. operator is undefined!");
			}
			flags[name] = saveValue;
		}

		protected void DoIfElse(Dictionary<string, string> option, Actor.SystemOption systemOption, Dictionary<string, string> flags)
		{
			var list = new List<Parser.Token>();

			// Starts at 1 for the FlagChecker being run; each nested FlagChecker adds one and each
			// FlagEnd subtracts one.
			int level = 1;

			while( true ) {
				var tmpList = actor.GetNextTokensUntilTargetCommandWithChange("FlagEnd");

				list = Enumerable.Concat(list, tmpList).ToList();

				foreach( var token in tmpList ) {
					if( IsFlagCheckerClass(token) ) {
						level++;
					}
					else if( IsFlagEndClass(token) ) {
						level--;
					}
				}

				// Level 0 means the matching FlagEnd has been read. The check runs only after each
				// whole batch.
				if( level == 0 ) {
					break;
				}
			}


			var checker  = new List<Parser.Token>();
			var elseList = new List<Parser.Token>();

			level = 1;

			// For the tokens A, FlagElse, B, FlagEnd, checker gets [A] and elseList gets [B,
			// FlagEnd]. A FlagElse inside a nested checker stays in its branch.
			for( int i = 0; i < list.Count; ++i ) {
				var token = list[i];
				if( IsFlagCheckerClass(token) ) {
					level++;
				}
				else if( IsFlagEndClass(token) ) {
					level--;
				}

				if( level == 1 && IsFlagElseClass(token) ) {
					elseList = list.GetRange(i + 1, list.Count - (i + 1));
					break;
				}

				checker.Add(token);
			}

			// The closing FlagEnd is reinserted with one of the branches and runs as a no-op.
			if( Compare(option , systemOption, flags ) ) {
				actor.InsertTokensNext(checker);
			}
			else {
				actor.InsertTokensNext(elseList);
			}
		}

		private bool Compare(Dictionary<string, string> option, Actor.SystemOption systemOption, Dictionary<string, string> flags)
		{
			var name      = option["def"];
			var op        = option["op"];
			var val       = option["v"];
			var saveValue = DEFAULT_VALUE;

			if( flags.ContainsKey(name) ) {
				saveValue = flags[name];
			}

			int intSaveValue = Convert.ToInt32(saveValue);
			int intValue     = Convert.ToInt32(val);

			Debugger.Log("Compare in If statement. name is " + name + ". intSaveValue is " + intSaveValue +  ". int value is " + intValue + ". oprator is " + op );

			switch( op ) {
			case EQUAL:
				// EQUAL compares strings, so a saved "01" doesn't equal "1", while gt and lt
				// compare the parsed integers.
				return saveValue.Equals(val);
			case GT:
				return intSaveValue > intValue;
			case LT:
				return intSaveValue < intValue;
			default:
				throw new ScenarioEngineException("Error in FlagOperation. operator is undefined!");
			}
		}

		private bool IsFlagCheckerClass(Parser.Token token)
		{
			return token.className == "FlagChecker";
		}

		private bool IsFlagElseClass(Parser.Token token)
		{
			return token.className == "FlagElse";
		}

		private bool IsFlagEndClass(Parser.Token token)
		{
			return token.className == "FlagEnd";
		}
	}
}
