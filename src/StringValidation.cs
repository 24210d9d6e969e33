using System.Text.RegularExpressions;

/// <summary>
/// Turns an exercise's question into the text shown on the pad.
/// </summary>
public static class StringValidation
{
	/// <summary>
	/// Written line breaks ("\n") become real ones and runs of spaces become one.
	/// </summary>
	public static string ParseSentence(string question)
	{
		if (string.IsNullOrEmpty(question))
			return "";
		string sentence = question.Replace("\\n", "\n");
		return Regex.Replace(sentence, "[ \t]+", " ").Trim();
	}

	/// <summary>
	/// The sentence with every whole occurrence of word in bold.
	/// </summary>
	public static string HighlightSentence(string sentence, string word)
	{
		sentence = ParseSentence(sentence);
		if (string.IsNullOrEmpty(word))
			return sentence;
		return Regex.Replace(sentence, @"\b" + Regex.Escape(word) + @"\b", "<b>$0</b>", RegexOptions.IgnoreCase);
	}
}
