// Namespaces that the game's files import, and from which they use nothing.
namespace Framework.UI.Notification { }
namespace Framework.UI.Chat { }
