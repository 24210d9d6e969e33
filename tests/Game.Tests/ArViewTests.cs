/*
 * Opens the AR view from the pad's lobby by clicking, then checks that Place moves the avatar to
 * the placement indicator on the AR layer and that Close returns it to the avatar renderer's
 * origin on the 3D UI layer.
 */
using Dorreria.Games.Pad;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The avatar's AR view, opened from the pad's lobby beside the closet.</summary>
public class ArViewTests : PadTest
{
    [Fact]
    public void PlaceAvatarPutsItAtTheIndicatorOnTheARLayerAndClosingGivesItBackToTheRenderer()
    {
        Commands.Find("Pad").GetComponent<PadCanvas>().SimulateChangeState(GameState.Lobby);
        Run(0.5f);
        Commands.Execute("click Pad/Lobby/AR");
        Run(0.1f);
        Transform avatar = AvatarRenderer.Instance.Avatar.transform;
        Transform indicator = Commands.Find("AR View(Clone)/Placement Indicator").transform;

        Commands.Execute("click AR View(Clone)/Controls/Place");
        Assert.Null(avatar.parent);
        Assert.True(avatar.position == indicator.position);
        Assert.True(avatar.forward == -indicator.forward);
        Assert.Equal(LayerMask.NameToLayer("AR"), avatar.Find("Shadow").gameObject.layer);

        Commands.Execute("click AR View(Clone)/Controls/Close");
        Run(0.1f);
        // A second click on Close is expected to find nothing, which shows the first click removed
        // the view.
        Assert.Equal("no object at AR View(Clone)/Controls/Close", Commands.Execute("click AR View(Clone)/Controls/Close"));
        Assert.Same(AvatarRenderer.Instance.transform, avatar.parent);
        Assert.True(avatar.localPosition == Vector3.zero);
        Assert.Equal(LayerMask.NameToLayer("3D UI"), avatar.Find("Shadow").gameObject.layer);
    }
}
