/*
 * Parses CSV in one pass: a quoted flag decides whether characters go literally into the current
 * cell, and outside quotes commas close cells and newlines close rows.
 */
using System.Collections.Generic;
using System.Text;

namespace Minerel.Util
{
    /// <summary>
    /// Splits CSV text into rows of cells. A quoted cell may hold commas, line breaks and doubled
    /// quotes; a blank line gives an empty row.
    /// </summary>
    public static class CSVReader
    {
        public static List<List<string>> Read(string text)
        {
            var rows = new List<List<string>>();
            if (string.IsNullOrEmpty(text))
            {
                return rows;
            }

            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            bool lineHasContent = false;
            int i = 0;
            // A leading byte order mark is skipped so that it cannot become part of the first
            // cell.
            if (text[0] == '\uFEFF')
            {
                i = 1;
            }
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        // A doubled quote inside quotes is a literal quote, so "a""b" gives a"b;
                        // any other quote ends the quoting, and text after it still joins the same
                        // cell.
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        cell.Append(c);
                    }
                    continue;
                }

                switch (c)
                {
                case '"':
                    // Marking the line here makes a lone "" yield one empty cell, not an empty
                    // row.
                    quoted = true;
                    lineHasContent = true;
                    break;
                case ',':
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    lineHasContent = true;
                    break;
                // Outside quotes a carriage return is dropped, so CRLF and LF lines parse alike.
                case '\r':
                    break;
                case '\n':
                    // The last cell is added even when it is empty, so a, gives two cells; a line
                    // with no content gives an empty row.
                    if (lineHasContent || cell.Length > 0)
                    {
                        row.Add(cell.ToString());
                    }
                    rows.Add(row);
                    row = new List<string>();
                    cell.Length = 0;
                    lineHasContent = false;
                    break;
                default:
                    cell.Append(c);
                    lineHasContent = true;
                    break;
                }
            }
            // Keeps a last line that has no newline; a trailing newline adds no extra row.
            if (lineHasContent || cell.Length > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
