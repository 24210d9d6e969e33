namespace Framework.UI
{
    /// <summary>
    /// A panel of a canvas's own: the game canvas shows and hides it as any other (GameCanvas.Show takes a PanelBase).
    /// </summary>
    public class Panel : PanelBase
    {
    }
}
