/*
 * Sets up the same question and buttons as the base panel and adds a picture. The picture is the
 * sprite in assetsList whose name equals the exercise's image field. If no sprite matches, or
 * there is no exercise, the panel asks for the next exercise.
 */
using Framework.Gameplay;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultipleChoiceImageMechanic : MultipleChoiceAnswerPanel
{
    int number1;
	int number2;

    [SerializeField] private Image image;
	[SerializeField] List<Sprite> assetsList;

    public override void SetUp (Exercise exercise)
    {
        this.exercise = exercise;

		if (exercise != null)
		{
			sentence.text = StringValidation.ParseSentence(exercise.question);

			string[] answers = exercise.GetAnswers(1, this.answers.Length - 1, true);

			for (int i = 0; i < this.answers.Length; i++)
				this.answers[i].Reset(answers[i], 0);

			// Find returns null when no sprite name matches exactly.
			Sprite imageSprite = assetsList.Find(s => s.name == exercise.image);

			if (imageSprite != null)
			{
				image.sprite = imageSprite;
			}
			else
			{
				GetNextExercise();
				Debug.Log(exercise.image + " not found in exercise" + exercise.id);
			}
		}
		else
			GetNextExercise();
	}
}
