/*
 * Answers the picture pads as a user would, for multiple choice with an image and for finding an
 * object. Serve picks the shipped exercises of one mechanic and returns the first. Choice and Item
 * turn an answer or an item into a clickable path by searching the pad's hierarchy. After each
 * answer the tests run frames for the feedback, check the pad manager's combo and bonus, and wait
 * for the next exercise.
 */
using System.Linq;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The student's picture pads, served the shipped lessons' exercises of their mechanic and answered as a user would.</summary>
public class PicturePadTests : PadTest
{
    /// <summary>Serves the shipped exercises of a mechanic and gives the first one.</summary>
    static Exercise Serve(string mechanic)
    {
        Serve(e => e.mechanic == mechanic);
        return PadManager.Instance.currentExercise;
    }

    static GameObject Find(string path) { return Commands.Find(path); }

    const string ChoicePad = "Pad/Pads/Multiple Choice Image(Clone)";

    static string Choice(string answer)
    {
        // The button is the parent of the label that shows the answer; Single fails if two labels
        // share that text.
        return Commands.PathOf(Find(ChoicePad).GetComponentsInChildren<Text>().Single(t => t.text == answer).transform.parent.gameObject);
    }

    [Fact]
    public void MultipleChoiceImageShowsThePictureAndARightAnswerScoresThenTheNextIsAsked()
    {
        Exercise exercise = Serve("MultipleChoiceImage");
        Assert.Equal(exercise.image, Find(ChoicePad + "/Picture").GetComponent<Image>().sprite.name);
        Assert.Equal(exercise.question, Text(ChoicePad + "/Question"));
        Assert.Equal("clicked " + Choice(exercise.answer[0]), Commands.Execute("click " + Choice(exercise.answer[0])));
        Run(0.5f);
        // A first right answer sets the combo to 1 and adds the base points, 10 here.
        Assert.Equal(1, PadManager.Instance.combo);
        Assert.Equal(10, PadManager.Instance.bonus);
        Assert.True(Find("Pad/Feedback/Positive").activeInHierarchy);
        Run(3f);
        Exercise next = PadManager.Instance.currentExercise;
        // Three seconds after the feedback the next exercise replaces the first and shows its own
        // picture.
        Assert.NotSame(exercise, next);
        Assert.Equal(next.image, Find(ChoicePad + "/Picture").GetComponent<Image>().sprite.name);
        Commands.Execute("click " + Choice(next.answer[0]));
        Run(0.5f);
        // The second right answer in a row is worth its base points times 1.5 + 0.25 × 2: 10 + 20.
        Assert.Equal(2, PadManager.Instance.combo);
        Assert.Equal(30, PadManager.Instance.bonus);
    }

    [Fact]
    public void MultipleChoiceImageRightAnswerTakesNoSecondTap()
    {
        Exercise exercise = Serve("MultipleChoiceImage");
        Commands.Execute("click " + Choice(exercise.answer[0]));
        // The button locks after the first tap, so the second is refused and only one answer is
        // scored.
        Assert.EndsWith("can't be pressed now", Commands.Execute("click " + Choice(exercise.answer[0])));
        Run(0.5f);
        Assert.Equal(1, PadManager.Instance.combo);
        Assert.Equal(10, PadManager.Instance.bonus);
    }

    [Fact]
    public void MultipleChoiceImageWrongAnswerMarksThePickAndShowsTheRightAnswer()
    {
        Exercise exercise = Serve("MultipleChoiceImage");
        string pick = Choice(exercise.lure[0]);
        Commands.Execute("click " + pick);
        Run(0.5f);
        // A wrong pick resets the combo to zero.
        Assert.Equal(0, PadManager.Instance.combo);
        Assert.True(Find("Pad/Feedback/Negative").activeInHierarchy);
        Assert.EndsWith(exercise.answer[0], Text("Pad/Feedback/Right Answer"));
        // The picked button's sprite becomes the one named Wrong, and the right answer's button is
        // disabled.
        Assert.Equal("Wrong", Find(pick).GetComponent<Image>().sprite.name);
        Assert.False(Find(Choice(exercise.answer[0])).GetComponent<Button>().enabled);
    }

    const string FindPad = "Pad/Pads/Find Object(Clone)";

    static string Item(Exercise exercise, bool right)
    {
        // The items sit under the template clone named after the exercise's image, and the right
        // item is the one whose ID equals aux1; the first item of the wanted kind is taken.
        FindObjectItem item = Find(FindPad + "/Templates/" + exercise.image + "(Clone)").GetComponentsInChildren<FindObjectItem>()
            .First(i => (i.ID == exercise.aux1) == right);
        return Commands.PathOf(item.gameObject);
    }

    [Fact]
    public void FindObjectItemsUnlockAfterASecondAndTheRightItemScoresThenTheNextIsAsked()
    {
        Exercise exercise = Serve("FindObject");
        // The question shows aux3 in bold.
        Assert.Contains("<b>" + exercise.aux3 + "</b>", Text(FindPad + "/Question"));
        // Items refuse taps during the first second; after 1.1 seconds an item can be picked and
        // then confirmed with Select.
        Assert.EndsWith("can't be pressed now", Commands.Execute("click " + Item(exercise, true)));
        Run(1.1f);
        Commands.Execute("click " + Item(exercise, true));
        Assert.Equal("clicked " + FindPad + "/Select", Commands.Execute("click " + FindPad + "/Select"));
        Run(0.5f);
        Assert.Equal(1, PadManager.Instance.combo);
        // The bonus equals the base points for the exercise's difficulty, as the same manager
        // computes them.
        Assert.Equal(PadManager.Instance.GetBasePoints(exercise.Difficulty), PadManager.Instance.bonus);
        Assert.True(Find("Pad/Feedback/Positive").activeInHierarchy);
        Run(3f);
        Exercise next = PadManager.Instance.currentExercise;
        Assert.NotSame(exercise, next);
        Assert.True(Find(FindPad + "/Templates/" + next.image + "(Clone)").activeInHierarchy);
    }

    [Fact]
    public void FindObjectWrongItemShowsTheRightItemASecondLater()
    {
        Exercise exercise = Serve("FindObject");
        Run(1.1f);
        string wrong = Item(exercise, false), right = Item(exercise, true);
        Commands.Execute("click " + wrong);
        Commands.Execute("click " + FindPad + "/Select");
        Run(0.5f);
        Assert.Equal(0, PadManager.Instance.combo);
        Assert.True(Find("Pad/Feedback/Negative").activeInHierarchy);
        // The right item's highlight appears only a second after the wrong answer, and the wrong
        // item gets none.
        Assert.False(Find(right + "/Aurea").activeSelf);
        Run(1f);
        Assert.True(Find(right + "/Aurea").activeSelf);
        Assert.False(Find(wrong + "/Aurea").activeSelf);
        Assert.EndsWith("can't be pressed now", Commands.Execute("click " + right));
    }
}
