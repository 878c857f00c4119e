/*
 * Reads tab-separated data embedded in an assembly. The flow is: load the text, keep the data
 * lines, map trimmed header names to column positions, then pull and parse fields by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace MahjongAI.Tool;

internal static class TsvUtils
{
	public static string LoadEmbeddedText(Type anchorTypeInAssembly, string resourceSuffix)
	{
		Assembly assembly = anchorTypeInAssembly.Assembly;
		// The resource name is matched by ordinal suffix. The first match in manifest order wins,
		// and First throws InvalidOperationException when nothing matches.
		string resourceName = assembly.GetManifestResourceNames().First(n => n.EndsWith(resourceSuffix, StringComparison.Ordinal));
		using Stream stream = assembly.GetManifestResourceStream(resourceName);
		using StreamReader reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
		return reader.ReadToEnd();
	}

	public static List<string> ReadLines(string tsv)
	{
		List<string> lines = new List<string>();
		using (StringReader sr = new StringReader(tsv))
		{
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				// Only truly empty lines are dropped. A line holding just spaces is kept, and only
				// a '#' in the first column marks a comment.
				if (line.Length == 0)
				{
					continue;
				}
				if (line[0] == '#')
				{
					continue;
				}
				lines.Add(line);
			}
			return lines;
		}
	}

	public static Dictionary<string, int> BuildHeaderIndex(string[] headers, IReadOnlyList<string> requiredHeaders)
	{
		Dictionary<string, int> idx = new Dictionary<string, int>(headers.Length, StringComparer.Ordinal);
		for (int i = 0; i < headers.Length; i++)
		{
			// A duplicated header name keeps the last column. Required names are compared exactly
			// against these trimmed keys.
			idx[headers[i].Trim()] = i;
		}
		for (int j = 0; j < requiredHeaders.Count; j++)
		{
			if (!idx.ContainsKey(requiredHeaders[j]))
			{
				throw new FormatException("缺少列: " + requiredHeaders[j]);
			}
		}
		return idx;
	}

	public static string Get(string[] cols, Dictionary<string, int> idx, string name)
	{
		// An unknown name throws KeyNotFoundException. A row shorter than the header returns an
		// empty string for its missing columns.
		int i = idx[name];
		if (i >= cols.Length)
		{
			return string.Empty;
		}
		return cols[i].Trim();
	}

	public static bool ParseBool(string s)
	{
		if (string.IsNullOrWhiteSpace(s))
		{
			return false;
		}
		s = s.Trim();
		// "是", "1", "true" and "y" give true, with the last two ignoring case. Every other value,
		// including "yes" and "0", gives false.
		if (!(s == "是") && !(s == "1") && !s.Equals("true", StringComparison.OrdinalIgnoreCase))
		{
			return s.Equals("y", StringComparison.OrdinalIgnoreCase);
		}
		return true;
	}

	public static int ParseInt(string s)
	{
		// Unparsable text and empty strings both yield 0, so they cannot be told apart from a real
		// 0.
		return int.TryParse(s, out int v) ? v : 0;
	}

	public static TEnum ParseEnum<TEnum>(string s) where TEnum : struct
	{
		// Names are case-sensitive. Enum.TryParse also accepts numeric strings such as "7", even
		// when no member has that value.
		if (Enum.TryParse<TEnum>(s, ignoreCase: false, out TEnum v))
		{
			return v;
		}
		throw new FormatException("无法解析枚举 " + typeof(TEnum).Name + ": \"" + s + "\"");
	}

	public static HashSet<TEnum> ParseEnumSet<TEnum>(string s, char sep = '|') where TEnum : struct
	{
		HashSet<TEnum> set = new HashSet<TEnum>();
		if (string.IsNullOrWhiteSpace(s))
		{
			return set;
		}
		// For example, "A| |B|A" yields {A, B]: blanks are skipped and duplicates collapse. One
		// bad part throws and discards the whole set.
		string[] parts = s.Split(sep);
		for (int i = 0; i < parts.Length; i++)
		{
			string p = parts[i].Trim();
			if (p.Length == 0)
			{
				continue;
			}
			set.Add(ParseEnum<TEnum>(p));
		}
		return set;
	}
}
