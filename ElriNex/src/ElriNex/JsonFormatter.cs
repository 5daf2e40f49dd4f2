using UnityEngine;

namespace ElriNex {
	public static class JsonFormatter
	{
		private static string	tabsStr;
		private static int		tabsNum;
		/// <summary>
		/// Static state makes Format unsafe to call from several threads at once.
		/// </summary>
		private static string	c;
		private static int		openedSquares;
		
		/// <summary>
		/// Formats the sring to a desirable format for the LitJson.parser
		/// </summary>
		/// <returns>The formatted string.</returns>
		/// <param name="json">The Json string.</param>
		public static string Format(string json)
		{
			string newJson = string.Empty;
			bool inString = false;
			// cleans up
			tabsStr		= string.Empty;
			tabsNum		= 0;
			openedSquares = 0;
			
			for (int i = 0; i < json.Length; i++)
			{
				
				c = json[i].ToString();
				// strings are copied as they are, each backslash with the character it escapes
				if (inString || c == "\"")
				{
					if (c == "\\")
						c += json[++i];
					else if (c == "\"")
						inString = !inString;
					newJson += c;
					continue;
				}
				switch (c)
				{
					case "{":
						tabsNum++;
						CalcTabs();
						newJson += c + '\n' + tabsStr;
						break;
					case "}":
						tabsNum--;
						CalcTabs();
						newJson += '\n' + tabsStr + c;
						break;
					case ":":
						newJson += " " + c + " ";
						break;
					case ",":
						// Commas inside arrays stay on one line, while object members each start a
						// new indented line.
						newJson += openedSquares > 0 ? c + " " : c + '\n' + tabsStr;
						break;
					case "[":
						openedSquares++;
						newJson += c;
						break;
					case "]":
						openedSquares--;
						newJson += c;
						break;
						default:
						newJson += c;
						break;
				}
			}
			
			return newJson;
		}
		
		/// <summary>
		/// Calculates the tabulations.
		/// </summary>
		private static void CalcTabs()
		{
			tabsStr	= string.Empty;
			for (int i = 0; i < tabsNum; i++)
			{
				tabsStr += '\t';
			}
		}
	}
}
