/*
 * Shows a question and a set of answer buttons filled from the exercise. When a button is pressed,
 * every button is put into a state that shows the result. The result is then reported through
 * PadManager when one exists, and the panel moves to the next exercise after the feedback time.
 */
using System;
using Framework.Gameplay;
using UnityEngine;
using UnityEngine.UI;

public class MultipleChoiceAnswerPanel : AnswerPanel 
{
	/// <summary>
	/// One answer button with its label and the sprite to restore; each state method pairs an
	/// interactable flag, an enabled flag and a sprite.
	/// </summary>
	[Serializable]
	public class Answer
	{
		public string name;
		public string answer;
		public Sprite original;
		public Button button;
		public Image buttonImg;
		public Text ansLabel;
        
        public Answer (Button btn, Image btnImg, Text ansLabel, Sprite original)
		{
			name = "";
			answer = "";
			button = btn;
			buttonImg = btnImg;
			this.ansLabel = ansLabel;
            this.original = original;
        }

		public void Reset (string answer, int value)
		{
			this.answer = answer;
			ansLabel.text = answer;

			SetBools (true, true);
			buttonImg.sprite = original;
		}

		public void RightFeedback(Sprite rightSprite)
		{			
			SetBools (true, false);
			buttonImg.sprite = rightSprite;
		}

		public void WrongFeedback (Sprite wrongSprite)
		{		
			SetBools (true, false);
			buttonImg.sprite = wrongSprite;
		}

		public void NoInteractable()
		{			
			SetBools (false, true);
			buttonImg.sprite = original;
		}
		
		public void NoEnable()
		{			
			SetBools (true, false);
			buttonImg.sprite = original;
		}

		/// <summary>
		/// interactable false greys the button out, while enabled false turns off the Button
		/// component so that it stops taking clicks.
		/// </summary>
		void SetBools (bool interactable, bool enable)
		{			
			button.interactable = interactable;
			button.enabled = enable;
		}
	}

	[Header("Multiple Choise Members")]
	[SerializeField] public Text sentence;
	[SerializeField] public Answer[] answers;
	[SerializeField] private Sprite wrongSprite;

	public override void SetUp (Exercise exercise)
	{		
		this.exercise = exercise;

		if (exercise != null)
		{
			sentence.text = StringValidation.ParseSentence(exercise.question);

			// Each button takes the string at its own index, so the returned array must be at
			// least as long as answers.
			string[] answers = exercise.GetAnswers(1, this.answers.Length - 1, true);

			for (int i = 0;i< this.answers.Length;i++)
				this.answers [i].Reset(answers[i], 0);
		}
	}

	public void SelectAnswer (Text ansLabel)
	{
		float feedbackTime = 0.0f;
		// Buttons are matched by label text, so every button that shows the chosen text is treated
		// as the pressed one.
		bool correct = exercise.IsCorrect (ansLabel.text);

		if (correct)
		{
			foreach(Answer answer in answers)
			{				
				if (ansLabel.text != answer.ansLabel.text)
				{
					answer.NoInteractable();
				}
				else
				{
					// The chosen button keeps its look but takes no second press.
					answer.NoEnable();
				}
			}

			feedbackTime = ShowPositiveFeedback();
		}
		else
		{
			foreach(Answer answer in answers)
			{
				// Correct buttons are found by asking the exercise about each button's answer, and
				// the message names the exercise's first stored answer.
				if (exercise.IsCorrect(answer.answer))
				{
					answer.NoEnable();
                    if (PadManager.Instance)
                        PadManager.Instance.FeedbackPanel.SetRightAnswer(Framework.Localization.Localization.GetLocalizedString("RIGHT_ANSWER_TEXT", "STUDENT_GAME") + exercise.answer[0] );
                }
                else if (ansLabel.text == answer.ansLabel.text)
					answer.WrongFeedback(wrongSprite);
				else
					answer.NoInteractable();
			}

			feedbackTime = ShowNegativeFeedback();
		}

        // Reporting and hiding the feedback panel need a PadManager, but moving on happens in
        // every case, with the feedback time passed along.
        if (PadManager.Instance)
        {
            PadManager.Instance.SendAnswer(exercise, ansLabel.text, correct);
            PadManager.Instance.FeedbackPanel.Hide(feedbackTime);
        }

		GetNextExercise (feedbackTime);
	}
}
