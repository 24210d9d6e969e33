namespace Framework.Tweening
{
    /// <summary>
    /// Describes the available tween types used on the UI.
    /// </summary>
    public enum ETweenType { 
        /// <summary>
        /// Linear is zero and so the default easing.
        /// </summary>
        Linear, 
        EaseOut, 
        EaseIn, 
        EaseInOut, 
        BounceOut
    }
}
