/*
 * Scans one script line with a moving cursor; the constructor skips leading whitespace, so "  say
 * hi" starts at index 2.
 */
using System.Text.RegularExpressions;

namespace Minerel.Charageki
{
public class LineParser
{
		private static readonly Regex indentPattern = new Regex(@"^\s*");
		private string line;
		private int index;
		
		public LineParser(string line)
		{
				this.line = line;
				System.Text.RegularExpressions.Match match;
				Query(indentPattern, out match);
		}
		
		public bool Query(Regex regex, out System.Text.RegularExpressions.Match match)
		{
				match = regex.Match(line, index);
				if (match.Success)
				{
						// Only a successful match moves the cursor.
						index += match.Length;
				}
		
				return match.Success;
		}
}
}
