/*
 * Checks the landing scene: the splash with the app version, the tabs of the conditions panel, and
 * the teacher choice that fades out and loads the teacher menu. Each test starts from a freshly
 * loaded landing scene after two seconds of frames. Active and Get look objects up by their
 * hierarchy path.
 */
using System.Linq;
using Framework.Localization;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LandingTests : EngineTest
{
    public LandingTests()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(LandingScene.Name);
        Run(2f);
    }

    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    static T Get<T>(string path) { return Commands.Find(path).GetComponent<T>(); }

    [Fact]
    public void SplashShowsTheVersionAndThenTheLandingPanelInSpanish()
    {
        Assert.True(Active("Canvas/Splash"));
        Assert.False(Active("Canvas/LandingPanel"));
        Assert.False(Active("Canvas/Fade"));
        Assert.Equal(Application.version, Get<Text>("Canvas/Splash/Version").text);

        Commands.Execute("click Canvas/Splash/Continue");
        Run(1f);

        Assert.False(Active("Canvas/Splash"));
        Assert.True(Active("Canvas/LandingPanel"));
        Assert.Equal("Versión " + Application.version, Get<Text>("Canvas/LandingPanel/BuildVersion").text);
        // The label takes its format from the localization table, so the shown text is the version
        // placed into this Spanish format.
        Assert.Equal("Versión {0}", Localization.GetLocalizedString("VERSION_NUMBER_LABEL", "MAIN_SCREEN"));
    }

    [Fact]
    public void ConditionsOpenAndTheirTabsSwitch()
    {
        Commands.Execute("click Canvas/Splash/Continue");
        Run(1f);
        Commands.Execute("click Canvas/LandingPanel/Conditions");
        Run(1f);
        Assert.True(Active("Canvas/ConditionsPanel/PoliticsText"));

        Commands.Execute("click Canvas/ConditionsPanel/Terms");

        Assert.False(Active("Canvas/ConditionsPanel/PoliticsText"));
        Assert.True(Active("Canvas/ConditionsPanel/TermsText"));
        // The selected tab is drawn fully opaque and the other one at half alpha.
        Assert.Equal(1f, Get<Image>("Canvas/ConditionsPanel/Terms").color.a);
        Assert.Equal(0.5f, Get<Image>("Canvas/ConditionsPanel/Politics").color.a);
    }

    [Fact]
    public void ChoosingTeacherFadesOutAndLoadsTheTeacherMenu()
    {
        bool loaded = false;
        // Registers the teacher menu scene with a callback that only sets a flag, so the test can
        // see when that scene gets loaded.
        Engine.RegisterScene(Scenes.TeacherMenu, () => loaded = true);
        Commands.Execute("click Canvas/Splash/Continue");
        Run(1f);

        Commands.Execute("click Canvas/LandingPanel/Teacher");
        Run(0.5f);
        Assert.True(Active("Canvas/Fade"));
        // Half a second in, the fade is showing but the scene has not switched yet.
        Assert.False(loaded);
        Run(1.5f);

        Assert.True(loaded);
        // Once the teacher menu has loaded, no object named Landing remains.
        Assert.Null(Engine.Objects.FirstOrDefault(o => o.name == "Landing"));
    }

    [Fact]
    public void ChoosingTeacherWhileTheFadeStillComesInLoadsTheTeacherMenu()
    {
        bool loaded = false;
        Engine.RegisterScene(Scenes.TeacherMenu, () => loaded = true);
        // Reloads the landing scene and clicks Continue 0.3 seconds in, so the Teacher click comes
        // while the fade-in is still running.
        Engine.LoadScene(LandingScene.Name);
        Run(0.3f);
        Commands.Execute("click Canvas/Splash/Continue");
        Run(0.4f);

        Assert.Equal("clicked Canvas/LandingPanel/Teacher", Commands.Execute("click Canvas/LandingPanel/Teacher"));
        Run(2.5f);

        Assert.True(loaded);
    }
}
