namespace Framework.UI
{
    /// <summary>
    /// A modal panel; it shows and hides as any PanelBase.
    /// </summary>
    public class PopupPanel : PanelBase
    {
    }
}
