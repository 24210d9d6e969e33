using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class LessonLeaderboardItem : MonoBehaviour
{
	[SerializeField][Header("UI Links")] Image medal;
	[SerializeField] Text place;
	[SerializeField] Text themeName;
	[SerializeField] Text currentScore;
	[SerializeField] Text currentDate;

	[SerializeField] Image comparsionSign;
	[SerializeField] Text previousScore;
	[SerializeField] Text previousDate;

	/// <summary>
	/// Index order matters: place 1 maps to element 0, so the array needs at least three sprites.
	/// </summary>
	[SerializeField][Header("Sprites")] Sprite[] medalSprites; /// 0 - Gold, 1 - Silver, 2 - Bronze
	/// <summary>
	/// Chosen by comparing current against previous score: lower, equal, higher.
	/// </summary>
	[SerializeField] Sprite[] comparsionSignSprites; /// 0 - Bad, 1 - Same, 2 - Good

	/// Sets the info for each score in the leaderboard.
	/// <param name="place">The place of the score.</param>
	/// <param name="themeName">The name of the theme.</param>
	/// <param name="currentScore">The current score.</param>
	/// <param name="currentDate">The date of the current score.</param>
	/// <param name="previousScore">The previous score.</param>
	/// <param name="previousDate">The dare of the previous score.</param>
	public void SetInfo(int place, string themeName, int currentScore, DateTime currentDate, int previousScore, DateTime previousDate)
	{
		this.place.text = place.ToString();
		this.themeName.text = themeName;
		// Scores are zero-padded to five digits, e.g. 42 shows as "00042"; longer values are not
		// cut.
		this.currentScore.text = currentScore.ToString("00000");
		this.currentDate.text = currentDate.Date.ToString("MM/dd/yyyy");
		this.previousScore.text = previousScore.ToString("00000");
		this.previousDate.text = previousDate.Date.ToString("MM/dd/yyyy");

		this.themeName.gameObject.SetActive(!string.IsNullOrEmpty(themeName));
		// Place is assumed to start at 1; zero or a negative place would index before the start of
		// the medal array.
		medal.gameObject.SetActive(place < 4); // Shows or hides the medal image if a score is not in first, second or third place.

		// If the place is first, second or third gives the right medal to the image.
		if (place < 4)
		{
			medal.sprite = medalSprites[place - 1];
			medal.gameObject.SetActive(true);
		}
		else
			medal.gameObject.SetActive(false);
		

		// Checks if the current score is better or equal to the previous. Gives the appropiate class.
		if (currentScore < previousScore)
			comparsionSign.sprite = comparsionSignSprites[0];
		else if (currentScore == previousScore)
			comparsionSign.sprite = comparsionSignSprites[1];
		else
			comparsionSign.sprite = comparsionSignSprites[2];
	}
}
