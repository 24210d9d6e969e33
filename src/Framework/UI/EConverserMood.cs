namespace Framework.UI
{
    /// <summary>
    /// The mood of the Conversation or ConversationNode used to define what 
    /// sound is played through de ConverserSoundManager
    /// </summary>
    public enum EConverserMood { Neutral, Positive, Negative }
}
