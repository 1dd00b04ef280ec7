/*
 * Turns a scenario script into a flat list of tokens. Analyze runs the text through several passes
 * in a fixed order: tab removal, block-comment removal, line-by-line tag rewriting in
 * ConvertScriptToNightmareFromOre, define substitution and newline removal. It then stores the
 * result in the script field and calls NextToken until an End token, moving scriptIndex forward
 * and cutting tag tokens and text tokens. Tag bodies go through SepalateString and
 * ConvertTagWithNumber, and StringToToken then maps the command name to a class name through a
 * lookup table. The constructor loads every lookup table from Unity Resources text assets. script
 * and scriptIndex are shared instance state, so Analyze calls on one instance must not interleave.
 */
using Obnedor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ScenarioEngine {
    public class Parser {

        /// <summary>
        /// Analyze stops collecting as soon as it adds a token of type End; every other token is a
        /// Command, including plain text.
        /// </summary>
        public enum TokenType {
            Command,
            End
        }
        public enum ResourceType
        {
            WindowsLocal,
            PhoneResource,
            PhoneSD,
            PhoneDownload,
        }

        /// <summary>
        /// Carries one parsed unit: a class name taken from the NightmareToToken table or
        /// LAYER_TEXT, plus the options read from the tag. Tokens with enabled false are dropped by
        /// Analyze.
        /// </summary>
        public class Token
        {
            /// <summary>
            /// Defaults enabled to true; in this class only CreateDisableToken passes false.
            /// </summary>
            public Token(TokenType type, string className, Dictionary<string, string> option) : this(type, className, option, true)
            {
            }
            public Token(TokenType type, string className, Dictionary<string, string> option, bool enabled)
            {
                this.type = type;
                this.className = className;
                this.option = option;
                this.enabled = enabled;
            }

            public TokenType type {
                get; private set;
            }
            public string className {
                get; private set;
            }
            /// <summary>
            /// Null for End and disabled tokens. Text tokens keep their text under
            /// OPTION_DEFAULT_KEY. Command tokens always carry OPTION_SOURCE_COMMAND_KEY, and carry
            /// OPTION_DEFAULT_KEY when the first item had an '='.
            /// </summary>
            public Dictionary<string, string> option {
                get; private set;
            }
            public bool enabled {
                get; private set;
            }
        }

        /// <summary>
        /// Layer names written into the generated tags. LAYER_TEXT is also the class name given to
        /// plain-text tokens, which the error path in Analyze searches for.
        /// </summary>
        public const string LAYER_BACKGROUND = "BackGround";
		public const string LAYER_CHARACTER = "Chara";
        public const string LAYER_TEXTBACK = "TextBack";
        public const string LAYER_FADEIN = "FadeIn";
        public const string LAYER_FADEOUT = "FadeOut";
        public const string LAYER_EFFECT = "Effect";
        public const string LAYER_FRONTCOVER = "FrontCover";
        public const string LAYER_TEXT = "Text";
        public const string LAYER_NAME = "Name";
        public const string LAYER_THESHALLOW = "Name";
        /// <summary>
        /// Key holding the value after '=' in a tag's first item, or the whole text of a text
        /// token.
        /// </summary>
        public const string OPTION_DEFAULT_KEY = "def";
        public const string OPTION_SOURCE_COMMAND_KEY = "sourceCommand";
        public const string LEFT_TAG = "<";
        public const string RIGHT_TAG = ">";
        public const string BLOCK_COMMENT_PATTERN = @"</\*>.*?<\*/>";
        protected const string ORE_TO_NIGHTMARE_LIST = "ScenarioEngine/Parser/OreToNightmare";
        protected const string NIGHTMARE_TO_TOKEN_LIST = "ScenarioEngine/Parser/NightmareToToken";
        protected Dictionary<string, string> oreToNightmareList;
        protected Dictionary<string, string> nightmareToTokenList;
        /// <summary>
        /// Plain text replacements applied to the whole script after the tag conversion; filled by
        /// GetDefineList.
        /// </summary>
        protected Dictionary<string, string> defineList;
        /// <summary>
        /// Cursor into script for NextToken; Analyze resets it to 0 before each parse.
        /// </summary>
        protected int scriptIndex = 0;
        protected Dictionary<string, string> oreBackGroundList;
        protected Dictionary<string, string> oreStandList;
        protected Dictionary<string, string> oreIndexColorList;
        protected Dictionary<string, string> oreNameColorList;
        protected string script = string.Empty;
        protected Regex regex = new Regex(BLOCK_COMMENT_PATTERN, RegexOptions.Singleline);

        /// <summary>
        /// Every table is loaded eagerly. Each resource must exist because GetConvertList
        /// dereferences the loaded asset at once. The OreToNightmare and nameColor tables are tab
        /// separated; the others use the default comma.
        /// </summary>
        public Parser()
        {
            oreToNightmareList = GetConvertList(ORE_TO_NIGHTMARE_LIST,'\t');
            nightmareToTokenList = GetConvertList(NIGHTMARE_TO_TOKEN_LIST);

            oreBackGroundList = GetConvertList("ScenarioEngine/Parser/backgrounds");
            oreStandList = GetConvertList("ScenarioEngine/Parser/stands");
            oreIndexColorList = GetConvertList("ScenarioEngine/Parser/indexColor");
            oreNameColorList = GetConvertList("ScenarioEngine/Parser/nameColor", '\t');
            defineList = GetDefineList();
        }

        /*
         * Analyzes the story scenarios txt file.
         * Input story text, return tokens.
         * script : strings read from story file.
         * returns : tokens
         */
        public List<Token> Analyze(string script)
        {
            var anayzer = new Analyzer("Parser");
            // Order matters. Block comments must be removed while line breaks still exist, before
            // the per-line conversion splits the text. Defines are applied to the converted tag
            // text. TrimEOL runs last and clears any line breaks still present, for example ones
            // carried in by define values.
            script = TrimTab(script);
            script = TrimBlockComment(script);		// comment out
            script = ConvertScriptToNightmareFromOre(script);
            script = ConvertScriptDefine(script);
            this.script = TrimEOL(script);
            scriptIndex = 0;

            Debugger.Log("Analyze script is",this.script);
            List<Token> tokens = new List<Token>();
            // The loop only ends on an End token. Any exception, such as a duplicate option key,
            // ends parsing early, and the tokens gathered so far are still returned.
            try
            {
                while (true)
                {
                    var token = NextToken();
                    if (!token.enabled) /* false token is not added. */ { continue; }
                    tokens.Add(token);
                    if (token.type == TokenType.End /* Reached the end of script.*/) { break; }
                }
            }
            catch (Exception e)
            {
                /* Collect the last 10 texts of the script */
                var lastTexts = new List<string>();
                // Walks backwards, so the newest text tokens come first, stopping after ten.
                for (int i = tokens.Count - 1; i >= 0; i--)
                {
                    if (tokens[i].className == LAYER_TEXT)
                    {
                        lastTexts.Add(tokens[i].option[OPTION_DEFAULT_KEY] + "\n");
                        if (lastTexts.Count == 10) { break; }
                    }
                }
                Debugger.Exception("Parser Error!",e);
            }
            anayzer.Set("finish parse!");
            Debugger.Log("tokens length is",tokens.Count);

            return tokens;
        }

        /// <summary>
        /// Replacements follow the dictionary's enumeration order, and each one works on the output
        /// of the previous one. A value that contains a key enumerated later is therefore replaced
        /// again.
        /// </summary>
        protected string ConvertScriptDefine(string str)
        {
            foreach (var definePair in this.defineList)
            {
                str = str.Replace(definePair.Key, definePair.Value);
            }
            return str;
        }
		
		/// <summary>
		/// Deletes each block comment together with its content; text outside the markers is kept
		/// as is.
		/// </summary>
		protected string TrimBlockComment(string text) {
			return regex.Replace(text, string.Empty );
		}

        /// <summary>
        /// Rewrites each line in one of two ways. Tag lines become engine tags; other lines are
        /// dialogue and get page, name and line-break markup. The lines are then joined with no
        /// separator, and an end sequence is appended unless &lt;終了&gt; was seen. Some state
        /// persists from line to line: colorId, isCenter and isAlreadyReturned.
        /// </summary>
        protected string ConvertScriptToNightmareFromOre(string text)
        {
            int n;
            int index;
            string[] lines;
            string[] array;
            string text0, text1;

            string nightmare;

            // Set by <暗転=...> and reused by a later <暗転戻り>, so the return uses the same color
            // index; it stays 1 if no <暗転=...> came first.
            int colorId= 1;
            // Switched on by <会話文字=中央揃え> and off by <会話文字=デフォルト>; it affects every later dialogue
            // line.
            bool isCenter = false;

            // Set by <終了>, which already writes the end sequence, so the trailing one is not added
            // twice.
            bool isAlreadyReturned = false;

            var gameRootData = DataManager.GetDataManager().gameRootData;
            string orePlayerName;
            string orePlayerSurName;
            string nightmarePlayerName;
            string nightmarePlayerSurName;
            // When languagePath contains "jp", the player-name placeholders are replaced with
            // fixed names. Otherwise they are replaced with gameRootData.firstName and lastName.
            // The surname placeholder that is matched differs between the two branches.
            if( Setting.text.languagePath.Contains("jp") ) {
                orePlayerName = "#唯#";// #name_first#
                orePlayerSurName = "#一条#";// #name_last#
                nightmarePlayerName = "唯";
                nightmarePlayerSurName = "一条";
            } else {
                orePlayerName = "#唯#";// #name_first#
                orePlayerSurName = "#一條#";// #name_last#
                nightmarePlayerName = gameRootData.firstName;
                nightmarePlayerSurName = gameRootData.lastName;
            }
            
            if (string.IsNullOrEmpty(text)) { return string.Empty; }

            // Converts CRLF to LF so that splitting on '\n' leaves no trailing '\r'.
            text = text.Replace("\r\n", "\n");
            lines = text.Split('\n');
            	
			for (int s = 0; s < lines.Length; s++)
			{
				if (lines[s].Length == 0) { continue; }
				
				//コメント部分は除去
                n = lines[s].IndexOf("//");
				// Everything from the first "//" onward is dropped, even inside dialogue text.
				if (n >=0)
				{
					if (n == 0) { lines[s] = string.Empty; }
                    else { lines[s] = lines[s].Substring(0, n); }
				}
                // Checked before trimming, so only a "==" in the very first column blanks the
                // line.
                n = lines[s].IndexOf("==");
				if (n == 0)
				{
					lines[s] = string.Empty;
					continue;
				}
				// Trimming after the comment cut turns "<tag>  // note" into "<tag>".
				lines[s] = lines[s].Trim();
                if (lines[s].Length == 0) { continue; }

                // A line not starting with '<' is dialogue.
                if (!lines[s].StartsWith(LEFT_TAG))
                {
                    /* 会話文の変換 */
                    lines[s] = lines[s].Replace( orePlayerName, nightmarePlayerName );
                    lines[s] = lines[s].Replace( orePlayerSurName, nightmarePlayerSurName );
                    // A speaker is split off only when 「 appears after index 0. For "Name「Hi」",
                    // text1 is "Name" and text0 is "「Hi」". If 「 is at index 0 or missing, the
                    // whole line is text and there is no speaker.
                    n = lines[s].IndexOf("「");
                    if ( n > 0)
                    {
                        text0 = lines[s].Substring(n);
                        text1 = lines[s].Substring(0,n);
                    } else {
                        text0 = lines[s];
                        text1 = string.Empty;
                    }

                    // '@' marks a line break inside dialogue.
                    text0 = text0.Replace("@", "<r>");

                    // In centered mode each <r>-separated piece becomes its own <d> tag with id t.
                    // Its second coordinate is 530 + (int)(cellHeight × t); with cellHeight 40,
                    // piece 2 gets 610. After <cr>, a <p> and one </d=0 id=t> per piece remove
                    // them again.
                    if (isCenter)
                    {
                        var texts = text0.Split(new string[] { "<r>" }, StringSplitOptions.None );
                        lines[s] = string.Empty;
                        n = 0;
                        text0 = "<p>";
                        for (int t = 0; t < texts.Length ; t++)
                        {
                            lines[s] += "<d=" + texts[t] + " id=" + t + " p=c," + (530 + (int)(Setting.text.cellHeight * t) ) + " op=0>";
                            text0 += "</d=0 id=" + t +">" ;
                        }
                        lines[s] +="<cr>" + text0;
                    } else {
                        // 名前は次の<p>の後で消す（履歴は<p>の時点の名前と文を組にする）
                        lines[s] = "<p><na=\"\"></ex=0 l=\"NameBack\">" + text0 + "<cr>";
                    }
                    // 名前背景を追加
                    if ( text1 != string.Empty )
                    {
                        text0 = string.Empty;
                        if (oreNameColorList.ContainsKey(text1) ) {
                            text0 = " " + oreNameColorList[text1];
                        }
                        text0 = "<ex=\"\" op=0 l=\"NameBack\"><na=\"" + text1 + "\" a=c"+text0+">";
                        lines[s] = isCenter ? text0 + lines[s] + "<na=\"\"></ex=0 l=\"NameBack\">" : lines[s].Replace("<p><na=\"\"></ex=0 l=\"NameBack\">", "<p>" + text0);
                    }
					continue;			
                }

            	//フォント・背景などのタグ部分の変換
                foreach (KeyValuePair<string, string> pair in oreToNightmareList)
                {
                    lines[s] = lines[s].Replace(pair.Key, pair.Value);
                }

                // The value after the first '=' is the stand name; Trim('>') drops the closing
                // bracket.
                if (lines[s].StartsWith("<キャラ"))
                {
                    // 立ち絵
                    n = lines[s].IndexOf("=");
                    if (n > 0)
                    {
                        nightmare = lines[s].Substring(n + 1).Trim('>');
                        // "全" clears all three chara layers. Otherwise each of 左, 右 and 中 present
                        // adds its own clear, always in L, R, C order; "左右" yields CharaL then
                        // CharaR.
                        if (lines[s].StartsWith("<キャラ消し"))
                        {
                            if (nightmare.Contains("全"))
                            {
                                lines[s] = "</e2 l=CharaL></e2 l=CharaC></e2 l=CharaR>";
                            }
                            else
                            {
                                lines[s] = string.Empty;
                                if (nightmare.Contains("左"))
                                {
                                    lines[s] += "</e2 l=CharaL>";
                                }
                                if (nightmare.Contains("右"))
                                {
                                    lines[s] += "</e2 l=CharaR>";
                                }
                                if (nightmare.Contains("中"))
                                {
                                    lines[s] += "</e2 l=CharaC>";
                                }
                            }
                        } else {
                            nightmare = nightmare.Trim('>');
                            // A name with '_' after index 0 is a base name plus parts. For
                            // "A_x+y", suffix "_x+y" splits into ["_x","y"], which becomes
                            // ["A_x","A+y"], and text0 becomes stands/ of the base, then of A_x,
                            // then of A+y. Missing parts are logged and left out.
                            index = nightmare.IndexOf("_");
                            if (index > 0)
                            {
                                string suffix = nightmare.Substring(index);

                                array = suffix.Split('+');

                                nightmare = nightmare.Substring(0, index);
                                if (oreStandList.ContainsKey(nightmare))
                                {
                                    text0 = "stands/" + oreStandList[nightmare];
                                    array[0] = nightmare + array[0];
                                    for (int l = 1; l < array.Length; l++)
                                    {
                                        array[l] = nightmare + "+" + array[l];
                                    }
                                    for (int i = 0; i < array.Length; i++)
                                    {
                                        if ( oreStandList.ContainsKey(array[i]) )
                                        {
                                            text0 += ",stands/" + oreStandList[array[i]];
                                        } else {
                                            Debugger.Error("Parser : filename is not found ",array[i]);
                                        }
                                    }
                                }
                                else
                                {
                                    Debugger.Error("Parser : filename is not found ",nightmare);
                                    text0 = string.Empty;
                                }
                            }
                            else
                            {
                                // An unknown plain name ends up clearing the layer of that
                                // position. "なし" does so without logging an error.
                                if (oreStandList.ContainsKey(nightmare))
                                {
                                    text0 = "stands/" + oreStandList[nightmare];
                                }
                                else
                                {
                                    if (nightmare != "なし")
                                    {
                                        Debugger.Error("Parser : filename is not found ",nightmare);
                                    }
                                    if (lines[s].StartsWith("<キャラ左"))
                                    {
                                        lines[s] = "</e2 l=CharaL>";
                                    }
                                    else if (lines[s].StartsWith("<キャラ右"))
                                    {
                                        lines[s] = "</e2 l=CharaR>";
                                    }
                                    else if (lines[s].StartsWith("<キャラ中"))
                                    {
                                        lines[s] = "</e2 l=CharaC>";
                                    }
                                    text0 = string.Empty;
                                }
                            }
                            // Places the stand list at 1/4 for 左, 3/4 for 右 and 1/2 for 中, each
                            // with ",b", on its own chara layer.
                            if (text0.Length > 0)
                            {
                                if (lines[s].StartsWith("<キャラ左"))
                                {
                                    lines[s] = "<e2=" + text0 + " p=1/4,b l=CharaL>";
                                }
                                else if (lines[s].StartsWith("<キャラ右"))
                                {
                                    lines[s] = "<e2=" + text0 + " p=3/4,b l=CharaR>";
                                }
                                else if (lines[s].StartsWith("<キャラ中"))
                                {
                                    lines[s] = "<e2=" + text0 + " p=1/2,b l=CharaC>";
                                }
                            }
                        }
                    }                   
                }
                else if (lines[s].StartsWith("<背景"))
                {
                    // "デフォルト" resets the background to 0,0. Otherwise "x,y,w" produces a move plus
                    // a <w=w> wait. With fewer than three values the line is left as written.
                    if (lines[s].StartsWith("<背景移動"))
                    {
                        // 動き付き
                        n = lines[s].IndexOf("=");
                        if (n > 0)
                        {
                            nightmare = lines[s].Substring(n + 1).Trim('>');
                            if (nightmare.Equals("デフォルト"))
                            {
                                lines[s] = "<g l=BackGround p=0,0>";
                            }
                            else
                            {
                                array = nightmare.Split(',');
                                if (array.Length >= 3)
                                {
                                    lines[s] = "<g l=BackGround p=" + array[0] + "," + array[1] + ">";
                                    lines[s] += "<w=" + array[2] + ">";
                                }
                            }
                        }
                    }
                    else
                    {
                        //フェードイン・暗転
                        n = lines[s].IndexOf("=");
                        // An optional ",color" after the name is looked up in indexColor. When the
                        // lookup misses, the index stays 1; when it hits, 1 is passed to
                        // CheckToInt as its fallback.
                        if (n > 0)
                        {
                            nightmare = lines[s].Substring(n + 1).Trim('>');
                            int backColorId = 1;
                            if (nightmare.Contains(","))
                            {
                                array = nightmare.Split(',');
                                nightmare = array[0];
                                if (oreIndexColorList.ContainsKey(array[1]))
                                {
                                    backColorId = ObnedorTools.CheckToInt(oreIndexColorList[array[1]], 1);
                                } else {
                                    Debugger.Error("Parser : color is not found ",array[1]);
                                    backColorId = 1;
                                }
                            }
                            // A known background becomes "backgrounds/" plus its file. A name that
                            // is a Setting.color key passes through unchanged. Anything else is
                            // logged and replaced by "黒".
                            if (oreBackGroundList.ContainsKey(nightmare))
                            {
                                nightmare = "backgrounds/" + oreBackGroundList[nightmare];
                            } else {
                                if (!Setting.color.ContainsKey(nightmare)) {
                                    Debugger.Error("Parser : filename is not found ",nightmare);
                                    nightmare = "黒";
                                }
                            }
                            if (nightmare.Length > 0)
                            {
                                // チェンジ switches at once. フェード uses op=0 and s=2; any other form
                                // uses op=3 and s=1. Both transitions hide the TextBack layer
                                // first and restore it afterwards.
                                if (lines[s].StartsWith("<背景チェンジ"))
                                {
                                    lines[s] = "<g=" + nightmare + ">";
                                }
                                else if (lines[s].StartsWith("<背景フェード"))
                                {
                                    lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><g1 op=0 m=0 c=" + backColorId + " s=2>" 
                                        + "<g=" + nightmare + ">" + "<g2 op=0 m=0 c=" + backColorId + " s=2>" 
                                        + "<ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                                }else
                                {
                                    lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><g1 op=3 m=0 c=" + backColorId + " s=1>" 
                                        + "<g=" + nightmare + ">" + "<g2 op=3 m=0 c=" + backColorId + " s=1>" 
                                        + "<ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                                }
                            }
                        }
                    }
                }
                else if (lines[s].StartsWith("<選択肢>"))
                {
                    //SELECT Label
                    int i;
                    // Wraps up to three following lines, stopping at <選択肢終>, as <b txt="...">.
                    // These raw lines are not yet trimmed, and because they now start with '<',
                    // later iterations treat them as tag lines and run the replacement list over
                    // them.
                    for (i = 0; i < 3; i++)
					{
						index = s + 1 + i;
                        if ( lines[index].StartsWith("<選択肢終>") ) { break; }
						//選択肢の処理
                        lines[index] = lines[index].Replace(orePlayerName,nightmarePlayerName);
                        lines[index] = lines[index].Replace(orePlayerSurName,nightmarePlayerSurName);
                        lines[index] = "<b txt=\"" + lines[index] + "\">";
					}
                    // The count becomes <b=i>. With two choices and the end marker at s+3, i is 2
                    // and line s+3 is blanked; with three choices, line s+4 is blanked.
                    lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><b=" + i + ">";
					index = s + 1 + i;
					lines[index] = string.Empty;
                }
                else if (lines[s].StartsWith("<フラグ="))
                {
                    // 一時記憶フラグ
                    lines[s] = string.Empty;
                }
                else if (lines[s].StartsWith("<チェック="))
                {
                    // Always "<i999=0>". ConvertTagIorJ reads it as i=999, op=equal, v=0, slot.
                    lines[s] = "<i999=0>";
                }
                else if (lines[s].StartsWith("<メールフラグ="))
                {
                    n = "<メールフラグ=".Length;
                    nightmare = lines[s].Substring(n).Trim('>');
                    index = ObnedorTools.ToInt(nightmare);
                    // Three digits: 5 gives "<j005=1>". ConvertTagIorJ reads it as j=005,
                    // op=equal, v=1, slot.
                    lines[s] = string.Format("<j{0:D3}=1>", index);
                }
                else if (lines[s].StartsWith("<スチルフラグ="))
                {
                    n = "<スチルフラグ=".Length;
                    nightmare = lines[s].Substring(n).Trim('>');
                    index = ObnedorTools.ToInt(nightmare);
                    // Adding 2000 makes small numbers four digits: 5 gives "<j2005=1>".
                    // ConvertTagIorJ then shifts its indices and reads j=2005, v=1, global.
                    lines[s] = string.Format("<j{0:D4}=1>", index+2000);
                }
                else if (lines[s].StartsWith("<フェードアウト"))
                {
                    n = lines[s].IndexOf("=");
                    if (n > 0)
                    {
                        nightmare = lines[s].Substring(n + 1).Trim('>');
                        array = nightmare.Split(',');

                        // The color falls back to "#FFFFFF" when the first value is not a
                        // Setting.color key. The second value defaults to 100 and the third to
                        // 2000. For example, "=X,80" with X a known color gives "<a=80 c=X
                        // t=2000>".
                        if ( Setting.color.ContainsKey(array[0]) ) {
                            nightmare = array[0];
                        } else {
                            nightmare = "#FFFFFF";
                        }
                        if (array.Length >= 2)
                        {
                            n = ObnedorTools.ToInt(array[1]);
                        }
                        else
                        {
                            n = 100;
                        }
                        if (array.Length >= 3)
                        {
                            index = ObnedorTools.ToInt(array[2]);
                        }
                        else
                        {
                            index = 2000;
                        }
                		lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><a=" + n + " c=" + nightmare + " t=" + index + "><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                        Debugger.Log("Parser : " + array[0] + " comand -> fade is ",lines[s]);
                    }
                    else
                    {
                        lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><a=100><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                    }
                }
                else if (lines[s].StartsWith("<フェードイン"))
                {
                    // フェードイン
                    n = lines[s].IndexOf("=");
                    if (n > 0)
                    {
                        nightmare = lines[s].Substring(n + 1).Trim('>');
                        array = nightmare.Split(',');
                        // The first value becomes the a= amount; the time defaults to 2000 when
                        // there is no second value.
                        n = ObnedorTools.ToInt(array[0]);
                        if (array.Length >= 2)
                        {
                            index = ObnedorTools.ToInt(array[1]);
                        }
                        else
                        {
                            index = 2000;
                        }
                		lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><a=" + n + " t=" + index + "><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                    }
                    else
                    {
                        lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><a=0><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                    }
                }
                else if (lines[s].StartsWith("<暗転="))
                {
                    // An unlisted color name keeps colorId at 1. The value is stored for the next
                    // <暗転戻り>.
                    n = "<暗転=".Length;
                    colorId = 1;
                    nightmare = lines[s].Substring(n).Trim('>');
                    if (oreIndexColorList.ContainsKey(nightmare))
                    {
                        colorId = ObnedorTools.ToInt(oreIndexColorList[nightmare]);
                    }
                    lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><g1 op=3 m=0 c=" + colorId + " s=2 l=2><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                }
                else if (lines[s].StartsWith("<暗転戻り>"))
                {
                    lines[s] = "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><g2 op=3 m=0 c=" + colorId + " s=2 l=2><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                }
                else if (lines[s].StartsWith("<会話文字=中央揃え>"))
                {
                    isCenter = true;
                    lines[s] = string.Empty;
                }
                else if (lines[s].StartsWith("<会話文字=デフォルト>"))
                {
                    isCenter = false;
                    lines[s] = string.Empty;
                }
                else if (lines[s].StartsWith("<会話窓="))
                {
                    n = "<会話窓=".Length;
                    nightmare = lines[s].Substring(n).Trim('>');
                    if (nightmare.Equals("デフォルト"))
                    {
                        index = 500;
                    }
                    else
                    {
                        // "デフォルト" maps to 500; any other value is doubled, so 150 gives "p=0,300".
                        index = ObnedorTools.ToInt(nightmare) * 2;
                    }
                    lines[s] = "<g l=" + LAYER_TEXTBACK + " p=0," + index + ">";
                }
                else if (lines[s].StartsWith("<終了>"))
                {
                    // Writes the same end sequence that is otherwise appended at the very end.
                    isAlreadyReturned = true;
                    lines[s] = "<cp auto=filename></e2 l=CharaL></e2 l=CharaC></e2 l=CharaR><a=0 t=0><end>";
                }
                else if (lines[s].StartsWith("<中央窓="))
                {
                    // Player-name placeholders are replaced before the text is cut out, so the
                    // shown text carries the real names.
                    n = "<中央窓=".Length;
                    lines[s] = lines[s].Replace(orePlayerName, nightmarePlayerName);
                    lines[s] = lines[s].Replace(orePlayerSurName, nightmarePlayerSurName);
                    nightmare = lines[s].Substring(n).Trim('>');
                    lines[s] = "</ex=0 l=" + LAYER_TEXTBACK + ">" + "<d=\"" + nightmare 
                        + "\" id=0" + " p=c,320" + " op=1" + " d=1000>"
                        + "<e=\"com/waku_time.png\" p=c,290" + " op=1000" + " l=\"Popup\"><w=1000>"
                        + "</d=1 id=0 d=1000></e=1000 l=\"Popup\"><ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                }
                else if (lines[s].StartsWith("<ウェイト="))
                {
                    // WAIT
                    lines[s] = lines[s].Replace("<ウェイト=", "</ex=0 l=\"" + LAYER_TEXTBACK + "\"><w=");
                    lines[s] += "<ex=\"\" op=0 l=\"" + LAYER_TEXTBACK + "\">";
                }
                else if (lines[s].StartsWith("<音楽="))
                {
                    // BGM
                    if ( Regex.IsMatch( lines[s], @"<音楽=(消し|けし|無し|なし)>" ) ) {
                        lines[s] = "</bgm>";
                    } else {
                        lines[s] = lines[s].Replace("<音楽=", "<bgm=");
                    }
                }
                else if (lines[s].StartsWith("<効果音="))
                {
                    // 効果音
                    if ( Regex.IsMatch( lines[s], @"<効果音=(消し|けし|無し|なし)>" ) ) {
                        lines[s] = "</se>";
                    } else {
                        lines[s] = lines[s].Replace("<効果音=", "<se=");
                    }
                }
            }
            text = string.Empty;
            // Lines are joined with no separator, so every tag and text sits on one line; blanked
            // lines vanish.
            for (int i = 0; i < lines.Length; i++)
            {
                text += lines[i];
            }
            
            // Empty output gets no end sequence; NextToken then returns End at once.
            if (!isAlreadyReturned && text.Length>0)
            {
                text += "<cp auto=filename></e2 l=CharaL></e2 l=CharaC></e2 l=CharaR><a=0 t=0><end>";
            }

            return text;
		}

        /// <summary>
        /// Returns the next token from script at scriptIndex and moves scriptIndex past it. Tags
        /// become command tokens through StringToToken, text runs become text tokens, and an End
        /// token comes once the cursor reaches the end of the string.
        /// </summary>
        protected Token NextToken()
        {
            //scriptを全て読んだらkバイト目までtextTokenにする
            if (script.IndexOf(LEFT_TAG[0], scriptIndex) == -1)
            {
                // With no '<' left, the rest becomes one text token. The cursor jumps to the end
                // so that the following call returns End.
                if (script.Length == scriptIndex)
                {
                    return new Token(TokenType.End, string.Empty, null);
                }else{
                    string temp = script.Substring(scriptIndex);
                    var retToken = StringToTextToken(temp);
                    scriptIndex = script.Length;
                    return retToken;
                }
            }

            int start = script.IndexOf(LEFT_TAG, scriptIndex);

            // <で始まっていたらコマンドトークンにする
            if (start == scriptIndex)
            {
                // The end starts at the first '>'. The loop then extends it for each '<' found
                // inside the tag: its own '>' is skipped and the next '>' is taken. For "<a
                // x=<y>>" the end moves from 7 to 8, and the body is "a x=<y>".
                int end = script.IndexOf(RIGHT_TAG, scriptIndex);	// find ">"
                int start2 = start;
                int next2 = 0;
                while (true)
                {
                    // An 'i' tag may hold '<' or '>' as a comparison operator. When such a
                    // character lies within six places, the end is the first '>' from start+7. For
                    // "<i999<5>" that is index 7, giving the body "i999<5".
                    if (script.IndexOf('i', start + 1) == start + 1)
                    {
                        if ( script.IndexOf(LEFT_TAG, start+1) <= start+6 || script.IndexOf(RIGHT_TAG, start+1) <= start+6 )
                        {
                            end = script.IndexOf(RIGHT_TAG, start + 7);	// find ">"
                            break;
                        }
                    }
                    start2 = script.IndexOf(LEFT_TAG, start2 + 1);	// find "<"
                    if ( start2 == -1 || start2 > end ) {
                        break;
                    }
                    next2 = script.IndexOf(RIGHT_TAG, start2 + 1);	// find ">"
                    end = script.IndexOf(RIGHT_TAG, next2 + 1);	// find ">"

                }

                // The cursor moves past the closing '>' and the brackets are not part of the body.
                scriptIndex = end + 1;
                string str = script.Substring(start + 1, end - start - 1);//ex = wait=30
                return StringToToken(str); 
            }//endif
        
            //それ以外はテキストトークンにする
            string temp2 = script.Substring(scriptIndex, start - scriptIndex);
            scriptIndex = start;
            return StringToTextToken(temp2);
        }

        /*
               * text : text
               * returns : text token
               */
        protected Token StringToTextToken(string text)
        {
            // Text tokens all share LAYER_TEXT as their class name, with the text under
            // OPTION_DEFAULT_KEY.
            var option = new Dictionary<string, string>();
            option.Add(OPTION_DEFAULT_KEY, text);
            return new Token(TokenType.Command,LAYER_TEXT , option);
        }

        protected Token StringToToken(string str)
        {
            // An empty "<>" yields a disabled token, which Analyze skips.
            if (str == string.Empty) { return CreateDisableToken(); }

            /* separate by whitespace. */
            List<string> items = SepalateString(str);
            //convert items start with number.
            //ex)  b12 -> b id=12, s3 -> s id=3
            //     i3+=2 -> i 3 op=plus v=2, j5=2 -> j 5 op=equal v=2
            items = ConvertTagWithNumber(items);

            // Any exception thrown while splitting or converting propagates to Analyze, which
            // stops parsing there.
            var option = new Dictionary<string, string>();
            /* get value of "=". */
            string key = items[0];
            string src = string.Empty;
            string className = string.Empty;
            if (key.IndexOf("=") == -1)
            {
                src = key;
            }
            else
            {
                // Only the piece after the first '=' is kept: "a=b=c" gives the value "b".
                string[] items2 = key.Split('=');
                src = items2[0];
                option[OPTION_DEFAULT_KEY] = items2[1];
            }
            option[OPTION_SOURCE_COMMAND_KEY] = src;
            items.RemoveAt(0);

            // A command name missing from NightmareToToken gives a disabled token, so unknown tags
            // are silently dropped.
            if (nightmareToTokenList.ContainsKey(src))
            {
                className = nightmareToTokenList[src];
            }
            else
            {
                return CreateDisableToken();
            } 

            foreach (var item in items)
            {
                // Other items split at their first '='; a bare word maps to an empty string.
                // Dictionary.Add throws on a repeated key, including "def" or "sourceCommand", and
                // that aborts the parse.
                var index = item.IndexOf("=");
                if (index == -1)
                {
                    option.Add(item, string.Empty);
                }
                else
                {
                    option.Add(item.Substring(0, index), item.Substring(index + 1));
                }
            }

            return new Token(TokenType.Command, className, option);
        }

        //convert items start with number.
        //ex)  b12 -> b id=12, s3 -> s id=3
        //     i3+=2 -> i 3 op=plus v=2, j5=2 -> j 5 op=equal v=2
        protected List<string> ConvertTagWithNumber(List<string> items)
        {
                string item = items[0];
                string firstChar = item.Substring(0, 1);
                switch (firstChar)
                {
                    case "i":
                        items = ConvertTagIorJ(items);
                        break;
                    case "j":
                        items = ConvertTagIorJ(items);
                        break;
                    default:
                        break;
                }
            return items;
        }

        /// <summary>
        /// "s3=x" becomes "s=x" plus "id=3". It returns the items unchanged when the second
        /// character is '=' or not a digit.
        /// </summary>
        protected List<string> ConvertTagS(List<string> items)
        {
            string item = items[0];
            string secondChar = item.Substring(1, 1);
            int j = 0;
            if (secondChar.Equals("=") || !int.TryParse(secondChar, out j)) { return items; }
            string[] array = item.Split('=');
            items[0] = "s=" + array[1];
            items.Add("id=" + array[0].Substring(1));
            return items;
        }

        /// <summary>
        /// Same as ConvertTagS for a leading "/s": "/s3=x" becomes "/s=x" plus "id=3".
        /// </summary>
        protected List<string> ConvertTagSlashS(List<string> items)
        {
            string item = items[0];
            string thirdChar = item.Substring(2, 1);
            int j = 0;
            if (thirdChar.Equals("=") || !int.TryParse(thirdChar, out j)) { return items; }
            string[] array = item.Split('=');
            items[0] = "/s=" + array[1];
            items.Add("id=" + array[0].Substring(2));
            return items;
        }

        /// <summary>
        /// "d2=text" becomes "d=text" plus "id=2". Unlike ConvertTagS, the second character is not
        /// checked for a digit.
        /// </summary>
        protected List<string> ConvertTagD(List<string> items)
        {
            string item = items[0];
            string secondChar = item.Substring(1, 1);
            if (secondChar.Equals("="))
            {
                return items;
            }
            string[] array = item.Split('=');
            items[0] = "d=" + array[1];
            items.Add("id=" + array[0].Substring(1));
            return items;
        }

        /// <summary>
        /// "/d1=x" becomes "/d=x" plus "id=1". The generated "&lt;/d=0 id=t&gt;" has '=' as its
        /// third character and so stays unchanged.
        /// </summary>
        protected List<string> ConvertTagSlashD(List<string> items)
        {
            string item = items[0];
            string thirdChar = item.Substring(2, 1);
            if (thirdChar.Equals("="))
            {
                return items;
            }
            string[] array = item.Split('=');
            items[0] = "/d=" + array[1];
            items.Add("id=" + array[0].Substring(2));
            return items;
        }

        /// <summary>
        /// "b3=lbl" becomes "b" with script=lbl and id=3, and "b3" becomes "b" with an empty script
        /// and id=3. A lone "b" or "b=..." is returned unchanged, so the generated "&lt;b=3&gt;"
        /// and "&lt;b txt=...&gt;" keep their form.
        /// </summary>
        protected List<string> ConvertTagB(List<string> items)
        {
            string item = items[0];
            if (item.Length == 1) { return items; }
            string secondChar = item.Substring(1, 1);
            if (secondChar.Equals("=") || secondChar.Equals(" "))
            {
                return items;
            }
            string id;
            string scriptName;
            if (item.IndexOf("=") == -1)
            {
                id = item.Substring(1);
                scriptName = string.Empty;
            }
            else
            {
                string[] array = item.Split('=');
                id = array[0].Substring(1);
                scriptName = array[1];
            }
            items[0] = "b";
            items.Add("script=" + scriptName);
            items.Add("id=" + id);
            return items;
        }

        /// <summary>
        /// Reads a slot flag when the digits come before index 4, and a global flag when there is
        /// one more digit. Three digits are shown by an operator, or by the end of the item, at
        /// index 4. Four digits are shown when index 4 is not an operator and index 5 is an
        /// operator or the end. For example, "i123&gt;2" gives i=123, op=gt, v=2, slot, and "j2005"
        /// gives j=2005, op=equal, v=0, global.
        /// </summary>
        protected List<string> ConvertTagIorJ(List<string> items)
        {
            string item = items[0];
            string firstChar = item.Substring(0, 1);
            string secondChar = item.Substring(1, 1);
            if (secondChar.Equals("="))
            {
                return items;
            }

            string easchKey = firstChar;
			int operationIndex = 4;
			int valueIndex = 3;

			// The shift applies only when the item has exactly four digits before an operator or
			// before its end.
			if (item.Length > 4 && ! IsOperationString( item.Substring(4, 1) ) && (item.Length == 5 || IsOperationString( item.Substring(5, 1) ))) {
        		operationIndex += 1;
        		valueIndex += 1;
			}
			
			string value =  item.Substring(1, valueIndex);
            items[0] = easchKey + "=" + value;
			
            if (item.Length > operationIndex)
            {
                string ope = item.Substring(operationIndex, 1);
                switch (ope)
                {
                    case "=":
                        items.Add("op=equal");
                        break;
                    case ">":
                        items.Add("op=gt");
                        break;
                    case "<":
                        items.Add("op=lt");
                        break;
                    case "+":
                        items.Add("op=plus");
                        break;
                    case "-":
                        items.Add("op=minus");
                        break;
                    default:
                        Debugger.Log("undefined operator at i or j. operator is", ope);
                        break;
                }
                // An unknown operator is only logged; v= is still added with the text after it.
                items.Add("v=" + item.Substring(operationIndex + 1));
			} else {
					// With no operator, the item counts as a check for equality with 0.
					items.Add("op=equal");
					items.Add("v=0");
            }

            // valueIndex is 4 only after the shift above, so four-digit flags are tagged global.
            if (valueIndex == 4) {
                items.Add("global");
			} else {
                items.Add("slot");
			}
			
            return items;
        }
        
        protected bool IsOperationString(string s)
        {
            // These five characters are the only operators ConvertTagIorJ recognizes.
            return s.Equals("=") || s.Equals(">") || s.Equals("<") || s.Equals("+") || s.Equals("-");
        }

        /// <summary>
        /// Create the disable token.
        /// </summary>
        /// <returns>The disable token.</returns>
        protected Token CreateDisableToken()
        {
            return new Token(TokenType.Command, string.Empty, null, false);
        }

        /// <summary>
        /// Splits a tag body on single spaces and rejoins quoted values, removing one opening and
        /// one closing quote. For 'na="A B" a=c' the first piece opens a quote, the second closes
        /// it, and the result is ["na=A B","a=c"]. A quote that opens and closes within one piece,
        /// such as 'na=""', becomes "na=".
        /// </summary>
        protected List<string> SepalateString(string str)
        {
            string[] strs = str.Split(' ');
            List<string> items = new List<string>();
            bool isDouble = false;
            bool isSingle = false;
            string connectingValue = string.Empty;
            int connectingValueStartIndexOfQuote = 0;
            int connectingValueStartIndexOfDoubleQuote = 0;

            foreach (string s in strs)
            {
                // Inside a single-quoted value, a piece ending in a quote closes it. The quote at
                // the saved index is removed from the joined start, and the last quote from this
                // piece.
                if (isSingle)
                {
                    int isEndOfSingle = s.LastIndexOf("'");
                    if (isEndOfSingle != -1 && isEndOfSingle == s.Length - 1)
                    {
                        string value = connectingValue.Remove(connectingValueStartIndexOfQuote, 1) + s.Remove(isEndOfSingle, 1);
                        items.Add(value);
                        connectingValue = string.Empty;
                        isEndOfSingle = 0;
                        isSingle = false;
                    }
                    else
                    {
                        connectingValue = connectingValue + s + " ";
                    }
                }
                else if (isDouble)
                {
                    int isEndOfDouble = s.LastIndexOf("\"");
                    if (isEndOfDouble != -1 && isEndOfDouble == s.Length - 1)
                    {
                        string value = connectingValue.Remove(connectingValueStartIndexOfDoubleQuote, 1) + s.Remove(isEndOfDouble, 1);
                        items.Add(value.Replace("^[\"]", string.Empty).Replace("[\"]$", string.Empty));
                        connectingValue = string.Empty;
                        isDouble = false;
                    }
                    else
                    {
                        connectingValue = connectingValue + s + " ";
                    }
                }
                else
                {
                    int doubleStartQuoteIndex = s.IndexOf("\"");
                    int singleStartQuoteIndex = s.IndexOf("'");
	
                    //ex. a=b
                    if (doubleStartQuoteIndex == -1 && singleStartQuoteIndex == -1)
                    {
                        items.Add(s);
                        continue;
                    }

                    // A single quote wins only when it comes before any double quote in the piece.
                    if (singleStartQuoteIndex != -1)
                    {
                        if (doubleStartQuoteIndex == -1 || singleStartQuoteIndex < doubleStartQuoteIndex)
                        {
                            //ex. a='b' -> a = b
                            int isEndOfLine = s.LastIndexOf("'");
                            if (isEndOfLine == s.Length - 1 && isEndOfLine != singleStartQuoteIndex)
                            {
                                items.Add(s.Remove(singleStartQuoteIndex, 1).Remove(isEndOfLine - 1, 1));
                            }
                            else
                            {
                                /* statt '... */
                                isSingle = true;
                                connectingValue = connectingValue + s + " ";
                                connectingValueStartIndexOfQuote = singleStartQuoteIndex;
                            }
                            continue;
                        }
                    }
                    if (doubleStartQuoteIndex != -1)
                    {
                        //ex. a="b" -> a = b
                        int isEndOfLine = s.LastIndexOf("\"");
                        if (isEndOfLine == s.Length - 1 && isEndOfLine != doubleStartQuoteIndex)
                        {
                            items.Add(s.Remove(doubleStartQuoteIndex, 1).Remove(isEndOfLine - 1, 1));
                        }
                        else
                        {
                            /* 「...始まり */
                            isDouble = true;
                            connectingValue = connectingValue + s + " ";
                            connectingValueStartIndexOfDoubleQuote = doubleStartQuoteIndex;
                        }
                    }
                }//endif isSingle
            }//endfor str

            List<string> returnList = new List<string>();
            foreach (string s in items)
            {
                // Backslash-escaped quotes are unescaped only after all grouping is done.
                returnList.Add(s.Replace("\\\"", "\"").Replace("\\'", "'"));
            }
            return returnList;
        }

        /// <summary>
        /// Builds a table from a text asset: one pair per line, separated by split. Lines with
        /// fewer than two fields are skipped, fields after the second are ignored, and a later
        /// duplicate key overwrites an earlier one.
        /// </summary>
        protected Dictionary<string, string> GetConvertList(string resourceName,char split = ',')
        {
            Dictionary<string, string> returnDictionary = new Dictionary<string, string>();
            var convertAsset = (TextAsset)Resources.Load(resourceName, typeof(TextAsset));
            string convertText = convertAsset.ToString();
            // for window machine. convertResult is 「\r\n」
            convertText = convertText.Replace("\r\n", "\n");
            // A lone '\r' is also treated as a line break.
            convertText = convertText.Replace("\r", "\n");

            string[] lines = convertText.Split('\n');

            foreach (var l in lines)
            {
                string[] pair = l.Split(split);
                if (pair.Length < 2) { continue; }
                returnDictionary[pair[0]] = pair[1];
            }
            Debugger.Log("convert file is",resourceName);
            Debugger.Log("convert list is",returnDictionary);
            return returnDictionary;
        }

        /// <summary>
        /// Each remaining line is split at its first comma, so values may contain commas. A
        /// non-empty line without a comma makes Substring throw, and a repeated key makes Add
        /// throw; either one aborts the Parser constructor.
        /// </summary>
        protected Dictionary<string, string> GetDefineList()
        {
            Dictionary<string, string> returnDictionary = new Dictionary<string, string>();
            string[] lines = ResourceManager.GetDefine().Replace("\r\n", "\n").Split( '\n' );

            int index;
            string key,value;
            foreach (var l in lines)
            {
                // Blank lines and lines starting with "//" are skipped.
                if( string.IsNullOrEmpty(l) || l.IndexOf("//") == 0){ continue; }
                index = l.IndexOf(",");
                key = l.Substring(0,index);
                value = l.Substring(index+1);
                returnDictionary.Add(key, value);
            }
            Debugger.Log("define list is",returnDictionary);
            return returnDictionary;

        }

        protected string TrimEOL(string str)
        {
            // Removes every '\r' and '\n', leaving one continuous string for NextToken.
            return Regex.Replace(str, "\r|\n", string.Empty);
        }

        protected string TrimTab(string str)
        {
            // Removes all tabs, including those inside dialogue text.
            return str.Replace("\t", string.Empty );
        }
    }
}
