using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Framework.Localization;

public class BadWordsChecker : MonoBehaviour
{
	/// <summary>
	/// True if the sanitized word contains any sheet entry as a substring. Contains is ordinal and
	/// case-sensitive, so entries only match if stored uppercase in sanitized form.
	/// </summary>
	public static bool IsBadWord( string word )
	{
		// First, we check the full word
		word = SanitizeString( word );

		var keys = Localization.GetSheetKeys( "BANNED_WORDS" );

		for ( int w = 0; w < keys.Length; w++ )
		{
			string badWord = Localization.GetLocalizedString( keys[ w ], "BANNED_WORDS" );

			if ( word.Contains( badWord ) )
				return true;
		}

		return false;
	}

	/// <summary>
	/// Uppercasing happens before the digit and symbol swaps, which insert uppercase letters, e.g.
	/// "h3ll0" becomes "HELLO".
	/// </summary>
	private static string SanitizeString( string word )
	{
		// Remove any kind of diacritics
		word = RemoveDiacritics( word );

		// Remove tags
		word = RemoveTags( word );

		// Convert to upper case (diacritics do not have upper case)
		word = word.ToUpper();

		// Remove white spaces and dots
		word = word.Replace( ".", "" ).Replace( " ", "" );

		// Change numbers for similar-looking letters
		word = word.Replace( "1", "L" ).Replace( "2", "Z" ).Replace( "3", "E" ).Replace( "4", "A" ).Replace( "5", "S" ).Replace( "7", "T" ).Replace( "0", "O" );

		// Replace some symbols for similar-looking letters
		word = word.Replace( "!", "I" ).Replace( "@", "A" ).Replace( "€", "E" ).Replace( "&", "I" );

		return word;
	}

	private static string RemoveDiacritics( string word )
	{
		// Remove word diacritics (ó, , ï, ¡, ...) to normal latin letters

		var normalizedString = word.Normalize( NormalizationForm.FormD );
		var stringBuilder = new StringBuilder();

		foreach ( var c in normalizedString )
		{
			// FormD splits "é" into "e" plus a combining accent, and dropping non-spacing marks
			// keeps only the "e".
			if ( CharUnicodeInfo.GetUnicodeCategory( c ) != UnicodeCategory.NonSpacingMark )
			{
				stringBuilder.Append( c );
			}
		}

		return stringBuilder.ToString().Normalize( NormalizationForm.FormC );
	}

	public static string RemoveTags( string word )
	{
		// The lazy match strips each tag separately, e.g. "a<b>c</b>" gives "ac" rather than "a".
		return Regex.Replace( word, @"<.*?>", string.Empty );
	}
}
