/*
 * Serves drag-and-drop exercises and answers them with drag commands that move each card onto a
 * numbered group, with one second run after each drop. A card is found by its sprite name or its
 * text. After Select is clicked, the tests read PadManager's combo and the feedback texts. For
 * wrong answers they wait longer and check that each group then holds the right cards, which shows
 * the pad lays out the correct answer itself. Inline JSON exercises check the header images taken
 * from aux1 and aux2, and the skipping of an exercise whose headers are not found.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The drag and drop pads of the student's pad, answered by dragging their cards as a user would.</summary>
public class DragPadTests : PadTest
{
    /// <summary>Serves the shipped exercise as the only one of the lesson.</summary>
    static void Ask(string id)
    {
        Serve(e => e.id == id);
        Run(0.5f);
    }

    /// <summary>The card showing that sprite or that text.</summary>
    static DragAndDropDraggable Card(string id)
    {
        // Single requires exactly one match. Since && binds tighter than ||, a card without a
        // sprite can match only by its text.
        return Object.FindObjectsOfType<DragAndDropDraggable>().Single(d => d.Sentence == id || d.Sprite != null && d.Sprite.name == id);
    }

    /// <summary>
    /// Groups are found by name; for example, Group(2) looks for the object named "Group 2".
    /// </summary>
    static DragAndDropContainer Group(int n) { return Object.FindObjectsOfType<DragAndDropContainer>().Single(c => c.name == "Group " + n); }

    static void Drop(int group, params string[] cards)
    {
        foreach (string card in cards)
        {
            Commands.Execute("drag " + Commands.PathOf(Card(card).gameObject) + " " + Commands.PathOf(Group(group).gameObject));
            Run(1f);
        }
    }

    /// <summary>What the two seats of a group hold, by sprite or text, sorted.</summary>
    static string[] Held(int group) { return new[] { 0, 1 }.Select(i => Group(group).GetDraggable(i)).Select(d => d.Sprite != null ? d.Sprite.name : d.Sentence).OrderBy(s => s).ToArray(); }

    [Fact]
    public void CardsInTheAnswersOrderAreRight()
    {
        Ask("MAT-3-NUM-01-E04");
        Assert.Equal("Ordena los números de menor a mayor.", Text("Question"));
        // EndsWith ignores the start of the refusal and checks only that Select cannot be pressed
        // before any card is placed.
        Assert.EndsWith("can't be pressed now", Commands.Execute("click Select"));
        Drop(1, "tarjeta_a");
        Drop(2, "tarjeta_b");
        Drop(3, "tarjeta_c");
        // Select waits until every card is in a slot.
        Assert.EndsWith("can't be pressed now", Commands.Execute("click Select"));
        Drop(4, "tarjeta_d");
        Assert.Equal("tarjeta_c", Group(3).GetDraggable(0).Sprite.name);
        // With all four cards placed, the click is expected to succeed with "clicked " followed by
        // the button's path.
        Assert.Equal("clicked " + Commands.PathOf(Commands.Find("Select")), Commands.Execute("click Select"));
        Run(0.5f);
        Assert.Equal(1, PadManager.Instance.combo);
        // A first right answer is expected to give exactly 20 bonus points.
        Assert.Equal(20, PadManager.Instance.bonus);
        Assert.Equal("¡Correcto!", Text("Pad/Feedback/Title"));
    }

    [Fact]
    public void CardsOutOfOrderAreWrongAndThenShownInTheirSlots()
    {
        // A wrong multiple choice answer first leaves its right answer on the feedback panel.
        Serve(e => e.mechanic == "MultipleChoice");
        // A multiple-choice exercise is answered with its first lure before the drag exercise. The
        // later check that Right Answer is empty then shows the drag pad clears the earlier text.
        string lure = PadManager.Instance.currentExercise.lure[0];
        Commands.Execute("click " + Commands.PathOf(Commands.Find("Pad/Pads/Multiple Choice(Clone)").GetComponentsInChildren<Text>().Single(t => t.text == lure).transform.parent.gameObject));
        Run(0.5f);
        Assert.StartsWith("La respuesta correcta es: ", Text("Pad/Feedback/Right Answer"));

        Ask("MAT-3-GEO-01-E06");
        Drop(1, "cuadrado");
        Drop(2, "triangulo");
        Drop(3, "pentagono");
        Drop(4, "hexagono");
        Commands.Execute("click Select");
        Run(0.5f);
        Assert.Equal(0, PadManager.Instance.combo);
        Assert.Equal("¡Casi!", Text("Pad/Feedback/Title"));
        Assert.Equal("", Text("Pad/Feedback/Right Answer"));
        // After the wait each card is expected to sit in its correct slot, within one unit of its
        // group's position.
        Run(3.5f);
        string[] order = { "triangulo", "cuadrado", "pentagono", "hexagono" };
        for (int i = 0; i < order.Length; i++)
        {
            Assert.Equal(order[i], Group(i + 1).GetDraggable(0).Sprite.name);
            Assert.True((Card(order[i]).transform.position - Group(i + 1).transform.position).magnitude < 1);
        }
    }

    [Fact]
    public void NumbersSortedIntoTheirGroupsAreRight()
    {
        Ask("MAT-3-NUM-01-E06");
        Assert.Equal("Pares", Text("Left Header"));
        Assert.Equal("Impares", Text("Right Header"));
        // The odd numbers go to group 2 under Impares, and the even ones to group 1 under Pares.
        Drop(2, "45", "27");
        Drop(1, "36", "14");
        Commands.Execute("click Select");
        Run(0.5f);
        Assert.Equal(1, PadManager.Instance.combo);
        Assert.Equal("¡Correcto!", Text("Pad/Feedback/Title"));
    }

    [Fact]
    public void AnUnfinishedClassificationIsWrongAndThenShownSorted()
    {
        Ask("MAT-4-NUM-01-E06");
        // Only two of the four cards are dropped. After the wait, the remaining 14 and 25 are
        // expected to be placed in group 2.
        Drop(1, "12", "27");
        Commands.Execute("click Select");
        Run(0.5f);
        Assert.Equal(0, PadManager.Instance.combo);
        Assert.Equal("¡Casi!", Text("Pad/Feedback/Title"));
        Run(3.5f);
        Assert.Equal(new[] { "12", "27" }, Held(1));
        Assert.Equal(new[] { "14", "25" }, Held(2));
    }

    [Fact]
    public void ShapesSortedUnderTheirImageHeadersAreRight()
    {
        Ask("MAT-3-GEO-01-E04");
        Assert.Equal("encabezado_2d", Commands.Find("Left Header").GetComponent<Image>().sprite.name);
        Assert.Equal("encabezado_3d", Commands.Find("Right Header").GetComponent<Image>().sprite.name);
        Drop(1, "circulo", "cuadrado");
        Drop(2, "cubo", "cono");
        Commands.Execute("click Select");
        Run(0.5f);
        Assert.Equal(1, PadManager.Instance.combo);
        Assert.Equal("¡Correcto!", Text("Pad/Feedback/Title"));
    }

    [Fact]
    public void HeadersFoundInALaterPoolThanTheCardsAreShown()
    {
        ServeExercises("{'id':'E1','difficulty':'easy','mechanic':'DragAndDropClassifyImage','question':'Figuras de ángulos agudos y obtusos.','answer':['cuadrado','circulo','cubo','cono'],'aux1':'angulo_30','aux2':'angulo_150'},"
            + "{'id':'E2','difficulty':'easy','mechanic':'MultipleChoice','question':'¿Cuántos lados tiene un triángulo?','answer':['3'],'lure':['4','5','6']}");
        // The two inline exercises may come in either order, so if E2 is served first the next
        // exercise is asked for to reach E1.
        if (PadManager.Instance.currentExercise.id != "E1")
            PadManager.Instance.GetExercise();
        Run(0.5f);
        Assert.Equal("E1", PadManager.Instance.currentExercise.id);
        Assert.Equal("angulo_30", Commands.Find("Left Header").GetComponent<Image>().sprite.name);
        Assert.Equal("angulo_150", Commands.Find("Right Header").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AnExerciseWithoutItsHeadersIsSkippedAndLeavesTheNextAsItIs()
    {
        ServeExercises("{'id':'E1','difficulty':'easy','mechanic':'DragAndDropClassifyImage','question':'Sin encabezados.','answer':['cuadrado','circulo','cubo','cono'],'aux1':'nada','aux2':'nada'},"
            + "{'id':'E2','difficulty':'easy','mechanic':'DragAndDropClassifyImage','question':'Figuras planas y cuerpos.','answer':['cuadrado','circulo','cubo','cono'],'aux1':'encabezado_2d','aux2':'encabezado_3d'}");
        // Asks for the next exercise, as an answer would, so the one without headers comes up in either order.
        PadManager.Instance.GetExercise();
        Run(0.5f);
        Assert.Equal("E2", PadManager.Instance.currentExercise.id);
        Assert.Equal("Figuras planas y cuerpos.", Text("Question"));
    }

    [Fact]
    public void AnglesInSwappedGroupsAreWrongAndThenShownSorted()
    {
        Ask("MAT-4-GEO-01-E05");
        // Angle cards are matched by their text and are expected to carry an angle picture as
        // their Background.
        Assert.Equal("angulo_120", Card("120°").Background.name);
        // The final check puts 30° and 60° in group 1, so this swapped drop is wrong.
        Drop(1, "120°", "150°");
        Drop(2, "30°", "60°");
        Commands.Execute("click Select");
        Run(0.5f);
        Assert.Equal(0, PadManager.Instance.combo);
        Run(3.5f);
        Assert.Equal(new[] { "30°", "60°" }, Held(1));
        Assert.Equal(new[] { "120°", "150°" }, Held(2));
    }
}
