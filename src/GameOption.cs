using System;
using System.Text;
using UnityEngine;

public class GameOption
{
	private enum ParseContext
	{
		Global = 0,
		GameOption,
	}
	private enum ParseLevel
	{
		StartArray = 0,
		StartObject,
		Stay,
		EndObject,
		EndArray
	}

	public bool bEnableBgm = true;
	public bool bEnableSoundEffect = true;
	public bool bEnableNotify = true;

	/// <summary>
	/// Braces and the "GameOption" key come before the values, which FromJSON needs in that order.
	/// </summary>
	public static string ToJSON( GameOption option )
	{
		StringBuilder sbJSON = new StringBuilder ("{\n\t\"GameOption\":\n\t{\n");
		sbJSON.Append ("\t\t\"bEnableBgm\":" + (option.bEnableBgm==true?"true":"false") + ",\n");
		sbJSON.Append ("\t\t\"bEnableSoundEffect\":" + (option.bEnableSoundEffect==true?"true":"false") + ",\n");
		sbJSON.Append ("\t\t\"bEnableNotify\":" + (option.bEnableNotify==true?"true":"false") + "\n");
		sbJSON.Append ("\t}\n}");
		return sbJSON.ToString ();
	}
	public static GameOption FromJSON(string strJSON)
	{		
		GameOption resBGOption = null;
		// Parsing
		int iCurIndex = 0;
		ParseLevel eParseLevel = ParseLevel.Stay;
		ParseContext eParseContext = ParseContext.Global;
		string strToken;
		string strProp = null;
		
		while (iCurIndex < strJSON.Length) {
			// GetToken returns null for a bracket and reports which one through eParseLevel.
			strToken = GetToken(ref strJSON, ref iCurIndex, out eParseLevel);

			if(string.IsNullOrEmpty(strToken))
			{
				if(eParseLevel != ParseLevel.Stay)
				{
					if(eParseContext == ParseContext.GameOption)
					{
						// An instance is made only at the '{' after the "GameOption" key; the
						// outer '{' comes in Global context and is ignored.
						if(eParseLevel == ParseLevel.StartObject)
							resBGOption = new GameOption();
						else if(eParseLevel == ParseLevel.EndObject)
							return resBGOption;					
					}
				}
			}
			else
			{
				if(string.Compare(strToken, "null", true) == 0)
				{	// null인 경우는 NULL을 반환
					if(eParseContext == ParseContext.GameOption)
						return null;
				}
				else
				{
					// Tokens alternate name then value; strProp holds the pending name until its
					// value arrives.
					if(string.IsNullOrEmpty(strProp))
					{
						// 특별하게 조건문이 없는 경우에 대해서는 context를 직접 변경
						if(strToken == "GameOption")
							eParseContext = ParseContext.GameOption;
						else
							strProp = strToken;
					}
					else
					{
						if( eParseContext == ParseContext.GameOption )
						{
							// Unknown names are skipped; any value other than "true" reads as
							// false.
							if( strProp == "bEnableBgm" )
								resBGOption.bEnableBgm = ( string.Compare(strToken, "true", true) == 0 )? true : false;
							else if( strProp == "bEnableSoundEffect" )
								resBGOption.bEnableSoundEffect = ( string.Compare(strToken, "true", true) == 0 )? true : false;
							else if( strProp == "bEnableNotify" )
								resBGOption.bEnableNotify = ( string.Compare(strToken, "true", true) == 0 )? true : false;
						}

						strProp = null;
					}
				}
			}
		}

		// Null when no GameOption object was opened.
		return resBGOption;
	}

	private static string GetToken(ref string strJSON, ref int index, out ParseLevel eLevel)
	{
		StringBuilder sb = new StringBuilder ();

		eLevel = ParseLevel.Stay;
		
		while (index < strJSON.Length) {
			char c = strJSON[index++];
			
			// Separators end a token, and are skipped while nothing is gathered.
			if( ' ' == c || '\t' == c || '\r' == c || '\n' == c || ':' == c || ',' == c ) { // 콜론이나 스페이스, 콤머 등이면 토큰 완료.
				if (sb.Length > 0) {
					return sb.ToString ();
				}
			}
			else if( '{' == c) {
				eLevel = ParseLevel.StartObject;
				return null;
			}
			else if( '[' == c) {
				eLevel = ParseLevel.StartArray;
				return null;
			}
			else if( '}' == c) {
				eLevel = ParseLevel.EndObject;
				return null;
			}
			else if( ']' == c) {
				eLevel = ParseLevel.EndArray;
				return null;
			}
			else if( '\"' == c) {
				// COMMA까지 읽는다.
				while (true)
				{
					// COMMA의 위치를 찾는다.
					int pos = strJSON.IndexOfAny(new char[] {':',','}, index);
					// COMMA 앞의 문자열를 잘은다.
					string temp = strJSON.Substring(index, pos - index);				
					int nEnd = temp.LastIndexOf('\"');
					// COMMA 앞에 quote가 없다면, 스트링 중간에 COMMA가 있는 것이니
					// COMMA를 포함하여 append하고 다음 COMMA를 찾아 루프를 반복한다.
					if (-1 == nEnd)
					{
						sb.Append(temp);
						sb.Append(strJSON[pos]);
						index = pos + 1;
					}
					else
					{
						// COMMA 앞에 quote가 있다면, index를 COMMA 다음으로 옮기지 전에
						// temp를 append해주고 index를 다음 문자로 옮긴 후 리턴한다.
						sb.Append(temp.Substring(0, nEnd));
						index = pos + 1;
						return sb.ToString();
					}
				}
			}
			else {
				sb.Append (c);
			}
		}

		// End of input returns what was gathered, possibly empty.
		return sb.ToString ();
	}
}
