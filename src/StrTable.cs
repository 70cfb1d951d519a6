using UnityEngine;

public class StrTable
{
	private string[] table;

	public StrTable(TextAsset asset)
	{
		// Blank lines are dropped, so an entry's index counts only non-empty lines.
		string[] srcLines = asset.text.Split( new char[] {'\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries );
		table = new string[srcLines.Length];

		for ( int i = 0 ; i < srcLines.Length ; i++ )
		{
			string[] Info = srcLines[i].Split( new char[] {'|'} );
			// Each line needs a '|'; only the text between the first and second '|' is kept.
			table[i] = Info[1];
		}
	}

	public string this[StringId i]
	{
		get 
		{ 
			int index = (int)i;

			if ( index < 0 || index >= table.Length )
			{
				return string.Empty;
			}

			return table[index];
		}
		set { table[(int)i] = value; }
	}


}
