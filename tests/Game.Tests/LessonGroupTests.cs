/*
 * Opens the teacher menu's lesson panel and toggles its Titles group off and on. The test checks
 * that the group's height animates from 480 down to zero and back, that the arrow turns 180
 * degrees and returns, and that the toggle's background colour changes.
 */
using Dorreria.Menu.Teacher;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The teacher's lesson panel, with its collapsible group of lessons.</summary>
public class LessonGroupTests : EngineTest
{
    [Fact]
    public void TheGroupsToggleFoldsItsHeightToZeroAndBack()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.TeacherMenu);
        Run(0.5f);
        Commands.Find("Canvas").GetComponent<TeacherMenu>().ShowOtherPanel(Commands.Find("Canvas/Lessons").GetComponent<ChooseLessonPanel>());
        Run(0.5f);
        var group = (RectTransform)Commands.Find("Canvas/Lessons/Titles").transform;
        Transform arrow = Commands.Find("Canvas/Lessons/Titles Toggle/Arrow").transform;
        Image background = Commands.Find("Canvas/Lessons/Titles Toggle").GetComponent<Image>();

        Commands.Execute("toggle Canvas/Lessons/Titles Toggle off");
        Run(0.25f);
        // Midway through the fold the height lies strictly between the open and closed values, so
        // it is animated rather than set at once.
        Assert.InRange(group.sizeDelta.y, 1f, 479f);
        Run(0.3f);
        Assert.Equal(0f, group.sizeDelta.y);
        Assert.True(arrow.rotation == Quaternion.Euler(0, 0, 180));
        Color folded = background.color;

        Commands.Execute("toggle Canvas/Lessons/Titles Toggle on");
        Run(0.6f);
        Assert.Equal(480f, group.sizeDelta.y);
        Assert.True(arrow.rotation == Quaternion.identity);
        Assert.NotEqual(folded, background.color);
    }
}
