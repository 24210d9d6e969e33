/*
 * Serves exercises to the student's pad, either from the shipped lesson or from inline JSON. Each
 * one is answered by clicking the keypad of whichever answer panel is active for the current
 * exercise's mechanic. Every click path is rebuilt from Shown(), so each key press finds the
 * visible panel again. Answer keeps only the digits of the answer, so 3:5 is typed as 35 and the
 * pad is expected to move between blanks by itself. The outcome is judged from PadManager's combo
 * and bonus and from the feedback texts, and time is run so the next exercise can appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The typing pads of the student's pad, loaded over a game scene that holds the managers and the avatar, serving the
/// shipped lesson's exercises one at a time and answered from the keypad as a student would.
/// </summary>
public class CalculatorPadTests : PadTest
{
    static PadManager Pad { get { return PadManager.Instance; } }

    /// <summary>Serves the shipped exercises that match and gives the student time to read.</summary>
    static List<Exercise> Ask(Func<Exercise, bool> which)
    {
        List<Exercise> exercises = Serve(which);
        Run(2f);
        return exercises;
    }

    /// <summary>The path of the pad shown for the current exercise.</summary>
    static string Shown()
    {
        // Single throws unless exactly one active AnswerPanel matches the current mechanic, so the
        // test fails if the pad shows no panel or two.
        AnswerPanel pad = UnityEngine.Object.FindObjectsOfType<AnswerPanel>().Single(p => p.gameObject.activeInHierarchy && p.mechanic == Pad.currentExercise.mechanic);
        return Commands.PathOf(pad.gameObject);
    }

    static void Click(string path) { Assert.Equal("clicked " + path, Commands.Execute("click " + path)); }

    /// <summary>Presses the keypad's keys: a digit, or '&lt;' for Erase.</summary>
    static void Type(string digits)
    {
        // The character '<' stands for the Erase key; for example "<2" erases the last digit and
        // then types 2.
        foreach (char digit in digits) Click(Shown() + "/Keypad/" + (digit == '<' ? "Erase" : digit.ToString()));
    }

    /// <summary>Types the digits of the answer (focus moves on from a full blank by itself) and checks it.</summary>
    static void Answer(string answer)
    {
        Type(new string(answer.Where(char.IsDigit).ToArray()));
        Click(Shown() + "/Check");
    }

    [Theory]
    [InlineData("CalculatorBasic")]
    [InlineData("CalculatorComplete")]
    [InlineData("CalculatorFractions")]
    [InlineData("CalculatorFractionsImages")]
    [InlineData("MathChoice")]
    public void EveryShippedExerciseOfThePadIsAnsweredRightFromTheKeypad(string mechanic)
    {
        List<Exercise> exercises = Ask(e => e.mechanic == mechanic);
        Assert.NotEmpty(exercises);
        for (int i = 0; i < exercises.Count; i++)
        {
            Exercise asked = Pad.currentExercise;
            Answer(asked.answer[0]);
            Assert.Equal(asked.answer[0], Text(Shown() + "/Answer"));
            // The combo is expected to grow by one with each right answer, so after the zero-based
            // i-th exercise it equals i + 1.
            Assert.Equal(i + 1, Pad.combo);
            Assert.Equal("¡Correcto!", Text("Pad/Feedback/Title"));
            Run(5f);
            Assert.NotSame(asked, Pad.currentExercise);
        }
        Assert.Null(Pad.currentExercise);
        // At least 10 bonus points are expected per right answer; for example, 4 exercises must
        // give 40 or more.
        Assert.True(Pad.bonus >= 10 * exercises.Count);
    }

    [Fact]
    public void AWrongResultEndsTheComboShowsTheRightOneAndWaitsLongerForTheNext()
    {
        // The first of the two exercises is answered right, so the second one is answered wrong
        // while the combo stands at 1.
        Ask(e => e.id == "MAT-3-NUM-01-E05" || e.id == "MAT-4-NUM-01-E02");
        Exercise asked = Pad.currentExercise;
        Answer(asked.answer[0]);
        Run(5f);
        asked = Pad.currentExercise;
        // Reversing the digits gives a wrong answer; for example, 483 becomes 384.
        Answer(new string(asked.answer[0].Reverse().ToArray()));
        Assert.Equal(0, Pad.combo);
        Assert.Equal("La respuesta correcta es: " + asked.answer[0], Text("Pad/Feedback/Right Answer"));
        // After a wrong answer the same exercise is still shown at 4 s, and the lesson ends only
        // by 6.5 s. That is a longer wait than the 5 s used after a right answer.
        Run(4f);
        Assert.Same(asked, Pad.currentExercise);
        Run(2.5f);
        Assert.Null(Pad.currentExercise);
    }

    [Fact]
    public void DigitsBeyondTheBlankAreIgnoredAndTheLastOneIsErased()
    {
        Ask(e => e.id == "MAT-3-GEO-01-E09");
        string blank = Shown() + "/Problem/Blank";
        Type("135");
        // The blank takes two digits here, so the third key, 5, is expected to be dropped, leaving
        // 13.
        Assert.Equal("13", Commands.Find(blank).GetComponent<BlankSpace>().answer);
        Type("<2");
        Click(Shown() + "/Check");
        Assert.Equal("12", Text(Shown() + "/Answer"));
        Assert.Equal(1, Pad.combo);
    }

    [Fact]
    public void TappingTheNumeratorTakesTheFocusBackToCorrectIt()
    {
        Ask(e => e.id == "MAT-4-NUM-01-E05");
        string fractions = Shown() + "/Fractions/";
        // The seven parts are expected to read 1, 7, +, two empty blanks, 5, 7. Typing 57 fills
        // both blanks; clicking the numerator's blank and erasing then turns the answer into 4/7.
        Assert.Equal(new[] { "1", "7", "+", "", "", "5", "7" }, Enumerable.Range(0, 7).Select(i => Text(fractions + "Part " + i)));
        Type("57");
        Click(fractions + "Blank");
        Type("<4");
        Click(Shown() + "/Check");
        Assert.Equal("4/7", Text(Shown() + "/Answer"));
        Assert.Equal(1, Pad.combo);
    }

    [Theory]
    [InlineData("MAT-3-NUM-01-E07", "225")]
    [InlineData("MAT-3-NUM-01-E02", "83")]
    public void TappingTheOnlyBlankOfAnOperationKeepsItsFocus(string id, string answer)
    {
        Ask(e => e.id == id);
        string blank = Shown() + "/Operation/Blank";
        Click(blank);
        // Clicking the only blank must leave it focused, with its Outline enabled, rather than
        // toggling the focus away.
        Assert.True(Commands.Find(blank).GetComponent<Outline>().enabled);
        Answer(answer);
        Assert.Equal(1, Pad.combo);
    }

    [Fact]
    public void AnOperationWithoutItsEqualsSignIsSkippedForTheNext()
    {
        // E1's question has no equals sign, so it is expected never to be shown. E2 is expected to
        // be served first, and served again after it has been answered right.
        ServeExercises("{'id':'E1','difficulty':'easy','mechanic':'CalculatorBasic','question':'356 + 127','answer':['483']},"
            + "{'id':'E2','difficulty':'easy','mechanic':'CalculatorBasic','question':'8 x 7 =','answer':['56']}");
        Run(2f);
        Assert.Equal("E2", Pad.currentExercise.id);
        Answer("56");
        Run(5f);
        Assert.Equal("E2", Pad.currentExercise.id);
        Assert.Equal("8 x 7 =", Text(Shown() + "/Operation/Part 1"));
    }

    [Fact]
    public void ACompleteQuestionWithAWordHoldingAnotherKindsMarkerIsLaidOutAsComplete()
    {
        ServeExercises("{'id':'E1','difficulty':'easy','mechanic':'MathChoice','question':'cp init ¿Cuántas frutas hay si hay 3 peras y 4 manzanas?','answer':['7']}");
        Run(2f);
        // An active Problem object is how the test tells that the complete layout was chosen.
        Assert.True(Commands.Find(Shown() + "/Problem").activeSelf);
        Answer("7");
        Assert.Equal("7", Text(Shown() + "/Answer"));
        Assert.Equal(1, Pad.combo);
    }

    [Fact]
    public void AProportionIsDrawnWithAPictureForEachOfItsTwoNumbers()
    {
        Ask(e => e.id == "MAT-3-NUM-01-E03");
        string proportion = Shown() + "/Proportion/";
        Assert.StartsWith("Cuenta los dibujos", Text(proportion + "Part 0").Trim());
        Transform left = Commands.Find(proportion + "Part 4").transform, right = Commands.Find(proportion + "Part 5").transform;
        // Part 4 and Part 5 are expected to hold one picture per unit of the 3:5 ratio, so 3 and 5
        // children. The fifth picture on the right uses the sprite named Picture 2.
        Assert.Equal(new[] { 3, 5 }, new[] { left.childCount, right.childCount });
        Assert.Equal("Picture 2", right.GetChild(4).GetComponent<Image>().sprite.name);
        Answer("3:5");
        Assert.Equal("3:5", Text(Shown() + "/Answer"));
        Assert.Equal(1, Pad.combo);
    }
}
