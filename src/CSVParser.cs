using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits the CSV text of a master table into rows of cells, for the SetRow methods of the *List
/// classes. Every row is returned, the first one too: the table files carry no header line.
/// A quoted cell may hold commas, line breaks and doubled quotes ("" for one "); an empty cell is
/// "". Blank lines are skipped. Rows end at \n, \r\n or \r.
/// </summary>
public static class CSVParser
{
	public static List<string[]> Parse(string source)
	{
		List<string[]> rows = new List<string[]>();
		if (source == null)
			return rows;

		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		bool quoted = false;
		int i = 0;
		while (i < source.Length)
		{
			char c = source[i];
			if (inQuotes)
			{
				if (c == '"')
				{
					if (i + 1 < source.Length && source[i + 1] == '"')
					{
						cell.Append('"');
						i += 2;
						continue;
					}
					inQuotes = false;
				}
				else
				{
					cell.Append(c);
				}
				i++;
				continue;
			}

			if (c == '"')
			{
				inQuotes = true;
				quoted = true;
			}
			else if (c == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
				quoted = false;
			}
			else if (c == '\r' || c == '\n')
			{
				EndRow(rows, cells, cell, quoted);
				quoted = false;
				if (c == '\r' && i + 1 < source.Length && source[i + 1] == '\n')
					i++;
			}
			else
			{
				cell.Append(c);
			}
			i++;
		}
		EndRow(rows, cells, cell, quoted);
		return rows;
	}

	private static void EndRow(List<string[]> rows, List<string> cells, StringBuilder cell, bool quoted)
	{
		// A line with nothing on it (no comma, no quotes) is not a row.
		if (cells.Count == 0 && cell.Length == 0 && !quoted)
			return;

		cells.Add(cell.ToString());
		rows.Add(cells.ToArray());
		cells.Clear();
		cell.Length = 0;
	}
}
