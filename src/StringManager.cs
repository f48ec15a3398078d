/*
 * Keeps the localized string tables as static StringData instances and picks each string's
 * language column by iLanguage. LanguageText stores a language chosen from the device language on
 * first run and sets iLanguage; until it runs, iLanguage is KO. Init builds the tables once, and
 * typed getters such as GetGUI then read from them. GetString goes through GetStringData and
 * returns an empty string when the table is null. The local table is loaded lazily from a separate
 * resource path on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class StringManager
    {
        static StringData stringmsg = null;
        static StringData stringgui = null;
        static StringData stringgtext = null;
        static StringData stringimage = null;
        static StringData stringSkill = null;
		static StringData stringShop = null;
		static StringData stringNet = null;
		static StringData stringHelp = null;
		static StringData stringTalk = null;

		/// <summary>
		/// Each value is the index of a cell in a row after the ID column; the aliases after END
		/// reuse the numbers of the codes they name.
		/// </summary>
		public enum LANGUAGE
		{
			 KO = 0
            ,EN = 1
			,zh_CH = 2
            ,zh_TW = 3 //대만이랑 동일
            ,TH = 4 // 태국
            ,JA = 5 //일본
            ,RU=6   //러시아
           ,DE=7 //독일
            ,PT=8 //브라질
            ,FR =9 //프랑스
            ,IN=10//인도네시아
            ,TR=11//터키
            ,VI=12//베트남
            ,ES=13//스페인
			,END
			,KR = KO
			,JP = JA
			,cn = zh_CH
			,SP = ES
		};

		/// <summary>
		/// Selects a table for GetStringData; these numbers are not column indexes.
		/// </summary>
		public enum STRING_TYPE
		{
			 UI = 0
			,MSG
			,IMG
			,TEXT
			,SHOP
			,SKILL
			,NET
			,HELP
			,LOCAL
			,TALK
		}
            
        /// <summary>
        /// Holds iLanguage as decimal text, the form stored under the "Language" preference key.
        /// </summary>
        public static string Language = string.Empty;
		public static int iLanguage = (int)LANGUAGE.KO;

		/// <summary>
		/// Makes Init build the tables only once, until Clear resets the flag.
		/// </summary>
		static bool isInit = false;

        public static StringData GUI { 
			get { return stringgui; } 
		}

		public static StringData Msg { 
			get { return stringmsg; } 
		}

		public static StringData Text { 
			get { return stringgtext; } 
		}

		public static StringData Img { 
			get { return stringimage; } 
		}
		public static StringData Skill { 
			get { return stringSkill; } 
		}

		public static StringData Shop { 
			get { return stringShop; } 
		}
		public static StringData Net { 
			get { return stringNet; } 
		}
		public static StringData Help { 
			get { return stringHelp; } 
		}
		public static StringData Talk { 
			get { return stringTalk; } 
		}

        /// <summary>
        /// Resets isInit so the next Init reloads. The help, talk and local tables keep their
        /// instances here, and Init later replaces help and talk.
        /// </summary>
        public static void Clear()
        {
			isInit = false;
            stringmsg = null;
            stringgui = null;
            stringgtext = null;
            stringimage = null;
            stringSkill = null;
			stringShop = null;
			stringNet = null;
        }

		/// <summary>
		/// Each StringData constructor loads its own file, so all table reading happens here.
		/// </summary>
		public static void Init()
        {
			if (isInit)
				return;
			isInit = true;
			stringmsg = new StringManager.StringData("StringMsg");
			stringgui = new StringManager.StringData("StringUI");
			stringgtext = new StringManager.StringData("StringText");
			stringimage = new StringManager.StringData("StringImg");
			stringSkill = new StringManager.StringData("String_Skill");
			stringShop = new StringManager.StringData("StringShop");
			stringNet = new StringManager.StringData("StringNet");
			stringHelp = new StringManager.StringData("StringHelp");
			stringTalk = new StringManager.StringData("StringTalk");
		}


		/// <summary>
		/// Maps iLanguage to a locale code; EN and any value outside the listed cases give "en".
		/// </summary>
		public static string getLanguageCode()
		{
			switch((LANGUAGE)iLanguage)
			{
			case LANGUAGE.KO:
				return "ko";
			case LANGUAGE.zh_CH:
				return "zh_CN";
			case LANGUAGE.zh_TW:
				return "zh_TW";
			case LANGUAGE.TH:
				return "th";
			case LANGUAGE.JA:
				return "ja";
			case LANGUAGE.RU:
				return "ru";
			case LANGUAGE.DE:
				return "de";
			case LANGUAGE.PT:
				return "pt";
			case LANGUAGE.FR:
				return "fr";
			case LANGUAGE.IN:
				return "in";
			case LANGUAGE.TR:
				return "tr";
			case LANGUAGE.VI:
				return "vi";
			case LANGUAGE.ES:
				return "es";
			default:
				return "en";
			}
		}

		/// <summary>
		/// The reverse mapping: unknown codes, including "en", return 1, which is EN.
		/// </summary>
		public static int getLanguageCode(string code)
		{
			switch(code)
			{
			case "ko":
				return 0;
			case "zh_CN":
				return 2;
			case "zh_TW":
				return 3;
			case "th":
				return 4;
			case "ja":
				return 5;
			case "ru":
				return 6;
			case "de":
				return 7;
			case "pt":
				return 8;
			case "fr":
				return 9;
			case "in":
				return 10;
			case "tr":
				return 11;
			case "vi":
				return 12;
			case "es":
				return 13;
			}
			return 1;
		}


		/// <summary>
		/// Detects the device language only when no preference is stored. Languages without a case,
		/// such as Chinese Simplified, Vietnamese and Indonesian, default to EN.
		/// </summary>
		public static void LanguageText()
		{
			if (PlayerPrefs.GetString("Language", string.Empty) == string.Empty)
			{
				switch(Application.systemLanguage)
				{
				case SystemLanguage.Korean:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.KO);
					break;
				}
				case SystemLanguage.Russian:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.RU);
					break;
				}
				case SystemLanguage.Japanese:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.JA);
					break;
				}
				case SystemLanguage.German:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.DE);
					break;
				}
				case SystemLanguage.Portuguese:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.PT);
					break;
				}
				case SystemLanguage.French:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.FR);
					break;
				}
				case SystemLanguage.ChineseTraditional:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.zh_TW);
					break;
				}
				case SystemLanguage.Thai:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.TH);
					break;
				}
				case SystemLanguage.Spanish:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.ES);
					break;
				}
				case SystemLanguage.Turkish:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.TR);
					break;
				}
				default:
				{
					StringManager.Language = string.Format("{0}", (int)LANGUAGE.EN);
					break;
				}
				}
				// Saving here makes later launches skip detection and keep this choice.
				PlayerPrefs.SetString("Language", StringManager.Language);
				PlayerPrefs.Save();
			}

            // Reads the stored value back; the KO default applies only if the key is still
            // missing. A non-numeric stored value makes int.Parse throw.
            StringManager.Language = PlayerPrefs.GetString("Language",string.Format("{0}",(int)LANGUAGE.KO));
			StringManager.iLanguage = int.Parse(StringManager.Language);
		}

	/// <summary>
	/// Fills the static ParseData from the String_Skill resource, keeping every cell after the ID.
	/// Unlike StringData.Load, it leaves backslashes as they are and lets a duplicate or
	/// non-numeric ID throw.
	/// </summary>
	public static void Parse() {
			TextAsset csvFile = Resources.Load ("String_Skill", typeof (TextAsset)) as TextAsset;

			System.IO.StringReader reader = new System.IO.StringReader(csvFile.text);
			string line = reader.ReadLine();
			line = reader.ReadLine();
			while (line != null)
			{
				var block = new List<string>();
				var lines = line.Split ('\t');
				if (lines.Length == 0) {
					reader.Close ();
					return;
				}
				
				for (int c = 1; c < lines.Length; c++) {
					block.Add(lines[c]);
				}
				if(lines[0] != string.Empty)
					ParseData.Add (int.Parse(lines[0]), block);

				line = reader.ReadLine();
			}
		}

	/// <summary>
	/// Returns null for a table not built yet, which GetString turns into an empty string; asking
	/// for LOCAL triggers the lazy load.
	/// </summary>
	public static StringManager.StringData GetStringData (STRING_TYPE type)
	{
		StringManager.StringData data = null;
		switch(type)
		{
		case STRING_TYPE.UI:
			{
				data = stringgui;
				break;
			}
		case STRING_TYPE.MSG:
			{
				data = stringmsg;
				break;
			}
		case STRING_TYPE.IMG:
			{
				data = stringimage;
				break;
			}
		// TEXT returns the text table, stringgtext.
		case STRING_TYPE.TEXT:
			{
				data = stringgtext;
				break;
			}
		case STRING_TYPE.SHOP:
			{
				data = stringShop;
				break;
			}
		case STRING_TYPE.SKILL:
			{
				data = stringSkill;
				break;
			}
		case STRING_TYPE.NET:
			{
				data = stringNet;
				break;
			}
		case STRING_TYPE.HELP:
			{
				data = stringHelp;
				break;
			}
		case STRING_TYPE.LOCAL:
			{
				data = stringLocal;
				break;
			}
		case STRING_TYPE.TALK:
			{
				data = stringTalk;
				break;
			}
		}

		return data;
	}


	public static string GetString (STRING_TYPE type, int ID) {
		StringManager.StringData data = GetStringData(type);
		return data == null ? string.Empty : data.GetData(ID);
	}

	/// <summary>
	/// These getters use their table directly and throw NullReferenceException if it is null, as it
	/// is before Init or after Clear.
	/// </summary>
	public static string GetMsg(int ID) { return stringmsg.GetData(ID); }

	public static string GetGUI (int ID)
	{ return stringgui.GetData (ID); }

	public static string GetText (int ID)
	{ return stringgtext.GetData (ID); }

	public static string GetImg (int ID)
	{ return stringimage.GetData (ID); }

	public static string GetSkill (int ID)
	{ return stringSkill.GetData (ID); }

	public static string GetShop (int ID)
	{ return stringShop.GetData (ID); }
	/// <summary>
	/// Reads the given language column instead of iLanguage.
	/// </summary>
	public static string GetShop(int ID, LANGUAGE language) {
		return stringShop.GetData (ID, language);
	}
	public static string GetNet (int ID)
	{ return stringNet.GetData (ID); }

	public static string GetHelp (int ID)
	{ return stringHelp.GetData (ID); }

	public static string GetTalk (int ID)
	{ return stringTalk.GetData (ID); }
		
	/// <summary>
	/// Tribes not listed return an empty string.
	/// </summary>
	public static string GetTribeName(CHARACTER_TRIBE eTribe)
	{
		switch (eTribe)
		{
		case CHARACTER_TRIBE.HUMAN:
			return GetGUI(40027);

		case CHARACTER_TRIBE.DEMON:
			return GetGUI(40024);

		case CHARACTER_TRIBE.UNDEAD:
			return GetGUI(40025);

		case CHARACTER_TRIBE.FURRY:
			return GetGUI(40026);
		}

		return string.Empty;
	}

	/// <summary>
	/// With bColor, the grade name is wrapped in a rich-text color tag. Unlisted grades fall back
	/// to GUI string 2080 without color in both branches.
	/// </summary>
	public static string GetGuildGradeName(GUILD_GRADE eGrade, bool bColor = false)
	{
		if (bColor)
		{
			switch (eGrade)
			{
			case GUILD_GRADE.NORMAL:
				return string.Format("<color=#b8b8b8>{0}</color>", GetGUI(60023));

			case GUILD_GRADE.MANAGER:
				return string.Format("<color=#ffff00>{0}</color>", GetGUI(60024));

				case GUILD_GRADE.MASTER:
				return string.Format("<color=#ff0000>{0}</color>", GetGUI(60025));
			}

			return GetGUI(2080);
		}

		switch (eGrade)
		{
		case GUILD_GRADE.NORMAL:
			return GetGUI(60023);

		case GUILD_GRADE.MANAGER:
			return GetGUI(60024);

		case GUILD_GRADE.MASTER:
			return GetGUI(60025);
		}

		return GetGUI(2080);
	}

	static Dictionary<int, List<string>> ParseData = new Dictionary<int, List<string>>();

	static StringData _stringLocal = null;

	/// <summary>
	/// The first read loads StringLocal; later reads return the cached table.
	/// </summary>
	private static StringData stringLocal {
		get {
			if (_stringLocal == null) {
				LoadLocal ();
			}
			return _stringLocal;
		}
	}
	/// <summary>
	/// Reads from the config resource path through LoadResource, not from the table path.
	/// </summary>
	public static void LoadLocal() {
		if (_stringLocal == null) {
			_stringLocal = new StringManager.StringData ();
			_stringLocal.LoadResource ("StringLocal");
		}
	}
	public static string GetStringLocal(int ID) {
		return stringLocal.GetData (ID);
	}

    /// <summary>
    /// One tab-separated table: each row maps an integer ID to its remaining cells, which are one
    /// per language or, for the image and help tables, a single value.
    /// </summary>
    public class StringData 
    {
        /// <summary>
        /// Set only by the one-argument constructor; GetData compares it to choose column 0 for the
        /// image and help tables.
        /// </summary>
        string StringName;
        Dictionary<int, List<string>> dicData = new Dictionary<int, List<string>>();
        public StringData() { }
		public StringData(string file)
		{
			StringName = file;
			LoadFile(GResourcePath.Table_Path, file);
		}
		/// <summary>
		/// This overload leaves StringName null, so GetData always uses the language column.
		/// </summary>
		public StringData(string path, string file)
		{
			LoadFile(path, file);
		}
	public int GetCount()
	{
		return dicData.Count;
	}
	public bool IsData (int ID) {
		return dicData.ContainsKey (ID);
	}
	public void LoadFile(string path, string file)
	{
		TextAsset asset = MonoSingleton<GResourceManager>.i.Load_Text(path, file, "table");
		if (asset != null && !string.IsNullOrEmpty(asset.text))
		{
			Load(asset.text);
		}
	}
	public void LoadResource(string file) {
		TextAsset asset = GResourceLoad.Resource_Object<TextAsset>(GResourcePath.Resource_Config_Path, file);
		if (asset != null && !string.IsNullOrEmpty(asset.text)) 
		{
			Load(asset.text);
		}
	}



	/// <summary>
	/// The first line is skipped as a header, and each backslash in a cell becomes a newline. A row
	/// with an empty or unparsable ID, or an ID already present, is dropped silently, so the first
	/// occurrence of an ID wins.
	/// </summary>
	public void Load (string s)
	{
		System.IO.StringReader reader = new System.IO.StringReader(s);
		string line = reader.ReadLine();
		line = reader.ReadLine();
		while (line != null)
		{
			var block = new List<string>();
			var lines = line.Split ('\t');
			if (lines.Length == 0) {
				reader.Close ();
					return;
			}

			for (int c = 1; c < lines.Length; c++) {
				lines[c] = lines [c].Replace ('\\', '\n');
				block.Add (lines[c]);
			}
			try
			{
				if(lines[0] != string.Empty)
					dicData.Add (int.Parse(lines[0]), block);
			}
			catch(System.Exception)
			{
			}

			line = reader.ReadLine();
		}
	}

		/// <summary>
		/// Unknown IDs give an empty string. Example: with iLanguage 1, a row "100, A, B" returns
		/// B, and a row with fewer cells than the index throws.
		/// </summary>
		public string GetData (int id) {
			if (StringName == "StringImg" || StringName == "StringHelp")
				return dicData.ContainsKey (id) ? dicData [id] [0] : string.Empty;
			else
				return dicData.ContainsKey (id) ? dicData [id] [StringManager.iLanguage] : string.Empty;
		}

		public string GetData (int id, StringManager.LANGUAGE language) {
			if (StringName == "StringImg" || StringName == "StringHelp")
				return dicData.ContainsKey (id) ? dicData [id] [0] : string.Empty;
			else
				return dicData.ContainsKey (id) ? dicData [id] [(int)language] : string.Empty;
		}
    }
    }
