/*
 * Loads the flex test scene and drives it with text commands; Do runs one click or type command
 * and then runs half a second. The tests check the grid's layout on landscape and portrait
 * screens, and the picture shown for a name and a count. They also check that a count that is not
 * a number changes nothing and logs no exception, and how the help video plays, pauses, rewinds
 * and ends.
 */
using System.Reflection;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class FlexTestSceneTests : EngineTest
{
    public FlexTestSceneTests()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(FlexTestScene.Name);
        Run(0.5f);
    }

    static void Do(string line)
    {
        // The pattern accepts either success reply, so a command that fails stops the test at
        // once.
        Assert.Matches("^(clicked|typed into) ", Commands.Execute(line));
        Run(0.5f);
    }

    static RectTransform Item(string name) { return (RectTransform)Commands.Find("Canvas/TestPanel/Grid/" + name).transform; }

    [Fact]
    public void TheGridLaysItsItemsOutSideBySideOnALandscapeScreenAndStackedOnAPortraitOne()
    {
        Do("click Canvas/Top/Test");
        // At 1920x1080 the items are expected side by side: Form 480 wide, Picture 960 wide, with
        // centres 720 apart.
        Assert.Equal(new Rect(-240, -540, 480, 1080), Item("Form").rect);
        Assert.Equal(new Rect(-480, -540, 960, 1080), Item("Picture").rect);
        Assert.Equal(new[] { -720f, 0f, 720f }, new[] { Item("Form").localPosition.x, Item("Picture").localPosition.x, Item("Legend").localPosition.x });

        // The finally block restores 1920x1080 even when an assertion fails, so other tests keep
        // the landscape screen.
        Screen.SetResolution(1080, 1920, true);
        try
        {
            Run(0.2f);
            Assert.Equal(new Rect(-540, -240, 1080, 480), Item("Form").rect);
            Assert.Equal(new Rect(-540, -480, 1080, 960), Item("Picture").rect);
            // In portrait the items are expected to stack from top to bottom: Form at 720, Picture
            // at 0, Legend at -720.
            Assert.Equal(new[] { 720f, 0f, -720f }, new[] { Item("Form").localPosition.y, Item("Picture").localPosition.y, Item("Legend").localPosition.y });
        }
        finally
        {
            Screen.SetResolution(1920, 1080, true);
        }
    }

    [Fact]
    public void TheCountShowsThatManyCopiesOfItsRangesPictureAtTheSetsPositions()
    {
        Do("click Canvas/Top/Test");
        var picture = Commands.Find("Canvas/TestPanel/Grid/Picture").GetComponent<SpriteMultiplier>();
        // The private positions field is read by reflection to check where the copies are placed.
        FieldInfo positions = typeof(SpriteMultiplier).GetField("positions", BindingFlags.Instance | BindingFlags.NonPublic);

        Do("type Name Manzanas");
        Do("type Count 3");
        Do("click Set");
        Assert.Contains("Canvas/TestPanel/Grid/Picture  [image Manzana x3]", Commands.Execute("show"));
        // Three copies are expected, centred and 120 apart: -120, 0, 120.
        Assert.Equal(new[] { new Vector2(-120, 0), Vector2.zero, new Vector2(120, 0) }, (Vector2[])positions.GetValue(picture));

        Do("type Count 12");
        Do("click Set");
        Assert.Contains("Canvas/TestPanel/Grid/Picture  [image Cesta x2]", Commands.Execute("show"));
        // With a count of 12, two copies of Cesta are expected, 60 either side of the centre.
        Assert.Equal(new[] { new Vector2(-60, 0), new Vector2(60, 0) }, (Vector2[])positions.GetValue(picture));
    }

    [Fact]
    public void ACountThatIsNoNumberLeavesThePictureAsItIs()
    {
        Do("click Canvas/Top/Test");
        Do("type Name Manzanas");
        Do("type Count 3");
        Do("click Set");
        bool failed = false;
        // Any exception logged while the bad count is applied sets failed, even though Do's reply
        // still reports success.
        Application.LogCallback log = (text, trace, type) => failed |= type == LogType.Exception;
        Application.logMessageReceived += log;
        Do("type Count tres");
        Do("click Set");
        Application.logMessageReceived -= log;
        Assert.False(failed);
        Assert.Contains("Canvas/TestPanel/Grid/Picture  [image Manzana x3]", Commands.Execute("show"));
    }

    [Fact]
    public void TheVideoPlaysWithItsSliderPausesRewindsAndStopsHalfASecondBeforeItsEnd()
    {
        var player = Commands.Find("Canvas/HelpPanel/Video Player").GetComponent<VideoPlayer>();
        var slider = Commands.Find("Canvas/HelpPanel/Video/Slider").GetComponent<Slider>();
        Do("click Canvas/Top/Help");
        Do("click Play");
        Run(2f);
        Assert.True(player.isPlaying);
        Assert.InRange(player.time, 0.5, 1.5);
        // The slider is expected to follow time divided by length to two decimal places.
        Assert.Equal((float)(player.time / player.length), slider.value, 2);

        Do("click Screen");
        Do("click Pause");
        double paused = player.time;
        Run(1f);
        // While paused, the time must not move over one second.
        Assert.Equal(paused, player.time);
        Run(1.5f);
        // After the further waits with no tap, the buttons are expected to have hidden themselves.
        Assert.False(Commands.Find("Canvas/HelpPanel/Video/Buttons").activeSelf);

        Do("click Screen");
        Do("click Resume");
        Assert.True(player.time > paused);
        Do("click Rewind");
        Assert.Equal(0, player.time);
        Run(1.5f);
        Assert.True(player.isPlaying);

        Run(10f);
        Assert.False(player.isPlaying);
        // At the end playback has stopped with the slider just below 1, and the video panel is
        // expected to be closed.
        Assert.InRange(slider.value, 0.95f, 0.96f);
        Assert.False(Commands.Find("Canvas/HelpPanel/Video").activeSelf);
    }
}
