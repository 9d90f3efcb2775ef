// Test stand-in for SQL Server on SQLite: finds and rewrites the T-SQL constructs the program's given SQL uses that SQLite lacks.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>
/// Text work on one command. String literals and comments are masked first, so nothing inside them is
/// touched; all matching runs on the masked copy, whose positions equal those of the original.
/// </summary>
internal static partial class TSql
{
	private const string SequenceName = @"((?:\[[^\]]+\]|\w+)(?:\.(?:\[[^\]]+\]|\w+))*)";

	[GeneratedRegex(@"\bisnull(?=\s*\()", RegexOptions.IgnoreCase)]
	private static partial Regex IsNullCall();

	[GeneratedRegex(@"\bSET\s+IDENTITY_INSERT\s+[^\s;]+\s+(?:ON|OFF)\b\s*;?", RegexOptions.IgnoreCase)]
	private static partial Regex IdentityInsert();

	[GeneratedRegex(@"^[\s;]*SET\s+@(\w+)\s*=\s*NEXT\s+VALUE\s+FOR\s+" + SequenceName + @"[\s;]*$", RegexOptions.IgnoreCase)]
	private static partial Regex NextValueAssignment();

	[GeneratedRegex(@"\bNEXT\s+VALUE\s+FOR\s+" + SequenceName + @"\s+OVER\s*(?=\()", RegexOptions.IgnoreCase)]
	private static partial Regex NextValueOver();

	/// <summary>
	/// isnull(a, b) becomes SQLite's ifnull(a, b) (isnull is a keyword in SQLite's grammar, so no function of
	/// that name can be called); SET IDENTITY_INSERT x ON|OFF is dropped, since SQLite stores explicit ids anyway;
	/// a + next to a string literal joins strings in T-SQL and becomes SQLite's ||.
	/// Returns "" when nothing is left to run.
	/// </summary>
	public static string Rewrite(string sql)
	{
		var masked = Mask(sql);
		var text = new StringBuilder(sql);
		var edits = IsNullCall().Matches(masked).Select(m => (m.Index, m.Length, Value: "ifnull"))
			.Concat(IdentityInsert().Matches(masked).Select(m => (m.Index, m.Length, Value: "")))
			.Concat(Enumerable.Range(0, masked.Length)
				.Where(i => masked[i] == '+' && (NextToLiteral(sql, masked, i, -1) || NextToLiteral(sql, masked, i, 1)))
				.Select(i => (Index: i, Length: 1, Value: "||")));
		foreach (var (index, length, value) in edits.OrderByDescending(e => e.Index))
		{
			text.Remove(index, length).Insert(index, value);
		}
		var result = text.ToString();
		return result.All(c => char.IsWhiteSpace(c) || c == ';') ? "" : result;
	}

	/// <summary>
	/// Whether the first character that is no white space, going from position i in the given direction, is the
	/// quote of a string literal (a quote that the mask blanked).
	/// </summary>
	private static bool NextToLiteral(string sql, string masked, int i, int step)
	{
		do i += step; while (i >= 0 && i < sql.Length && char.IsWhiteSpace(sql[i]));
		return i >= 0 && i < sql.Length && sql[i] == '\'' && masked[i] != '\'';
	}

	/// <summary>
	/// Recognises a whole statement SET @variable = NEXT VALUE FOR sequence.
	/// </summary>
	public static bool TryParseNextValueAssignment(string sql, out string variable, out string sequence)
	{
		var m = NextValueAssignment().Match(Mask(sql));
		variable = m.Success ? m.Groups[1].Value : "";
		sequence = m.Success ? Unquote(m.Groups[2].Value) : "";
		return m.Success;
	}

	public static bool HasNextValueOver(string sql) => NextValueOver().IsMatch(Mask(sql));

	/// <summary>
	/// NEXT VALUE FOR seq OVER (ORDER BY ...) becomes (last + ROW_NUMBER() OVER (ORDER BY ...)), so the rows
	/// take last + 1, last + 2, ... in that order; lastValue is asked once per sequence, and the names used are
	/// returned so the caller can advance each sequence by the row count.
	/// </summary>
	public static string RewriteNextValueOver(string sql, Func<string, long> lastValue, out List<string> sequences)
	{
		var masked = Mask(sql);
		var text = new StringBuilder(sql);
		var last = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
		foreach (Match m in NextValueOver().Matches(masked).Reverse())
		{
			var name = Unquote(m.Groups[1].Value);
			if (!last.TryGetValue(name, out var value))
			{
				last[name] = value = lastValue(name);
			}
			var open = m.Index + m.Length;
			var close = MatchingParenthesis(masked, open);
			var over = sql.Substring(open, close - open + 1);
			text.Remove(m.Index, close - m.Index + 1).Insert(m.Index, $"({value} + ROW_NUMBER() OVER {over})");
		}
		sequences = [.. last.Keys];
		return text.ToString();
	}

	private static int MatchingParenthesis(string masked, int open)
	{
		var depth = 0;
		for (var i = open; i < masked.Length; i++)
		{
			if (masked[i] == '(') depth++;
			else if (masked[i] == ')' && --depth == 0) return i;
		}
		throw new InvalidOperationException("NEXT VALUE FOR ... OVER: unbalanced parentheses.");
	}

	/// <summary>
	/// [dbo].[seqDefects] and dbo.seqDefects give seqDefects.
	/// </summary>
	private static string Unquote(string name) => name.Split('.')[^1].Trim('[', ']');

	/// <summary>
	/// Copy of sql with string literals ('...', '' inside) and comments (-- and /* */) blanked out.
	/// </summary>
	private static string Mask(string sql)
	{
		var c = sql.ToCharArray();
		var i = 0;
		while (i < c.Length)
		{
			var end = -1;
			if (c[i] == '\'')
			{
				end = i + 1;
				while (end < c.Length && !(c[end] == '\'' && (end + 1 >= c.Length || c[end + 1] != '\'')))
				{
					end += c[end] == '\'' ? 2 : 1;
				}
			}
			else if (c[i] == '-' && i + 1 < c.Length && c[i + 1] == '-')
			{
				end = sql.IndexOf('\n', i);
				if (end < 0) end = c.Length - 1;
			}
			else if (c[i] == '/' && i + 1 < c.Length && c[i + 1] == '*')
			{
				end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
				end = end < 0 ? c.Length - 1 : end + 1;
			}
			if (end < 0)
			{
				i++;
				continue;
			}
			end = Math.Min(end, c.Length - 1);
			for (var j = i; j <= end; j++)
			{
				if (c[j] != '\n') c[j] = ' ';
			}
			i = end + 1;
		}
		return new string(c);
	}
}
