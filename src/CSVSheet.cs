/*
 * Holds a text resource as rows of fields. LoadResource splits the text into non-empty lines and
 * each line into comma-separated fields, and GetValue finds a field by row and by the column's
 * name in row 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVSheet
{
	List<List<string>> m_rows = new List<List<string>>();

	public int NumberRow
	{
		get { return m_rows.Count; }
	}

	public void LoadResource(string name)
	{
		m_rows.Clear();
		string text = Resources.Load<TextAsset>(name).text;
		foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
		{
			m_rows.Add(SplitFields(line));
		}
	}

	public string GetValue(int row, string column)
	{
		// A column missing from the header gives IndexOf -1, which throws
		// ArgumentOutOfRangeException.
		return m_rows[row][m_rows[0].IndexOf(column)];
	}

	// Commas inside double quotes belong to the field, as in "1,200".
	static List<string> SplitFields(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		foreach (char c in line)
		{
			if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString());
				field.Clear();
			}
			else
			{
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields;
	}
}
