/*
 * Checks that ChangeScene on a sceneselector component replaces the live scene with the one
 * registered under a name, after one engine step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneSelectorTests : EngineTest
{
    [Fact]
    public void ChangeSceneReplacesTheSceneWithTheOneRegisteredUnderThatName()
    {
        Engine.RegisterScene("Menu", () => new GameObject("Menu root"));
        var selector = new GameObject("Selector").AddComponent<sceneselector>();

        selector.ChangeScene("Menu");
        Engine.Step(0.02f);

        // A destroyed Unity object compares as false, so this shows the selector went with the old
        // scene.
        Assert.False(selector);
        Assert.Equal(new[] { "Menu root" }, Engine.Objects.Select(o => o.name));
    }
}
