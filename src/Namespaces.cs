// Namespaces that the game's files import, and from which they use nothing.
namespace Framework.UI.Notification { }
namespace Framework.UI.Chat { }
namespace Framework.Networking { }
namespace Framework.Common { }
namespace Framework.AssetsBundles { }
namespace Framework.Utils.SceneManager { }
namespace DebugTools { }
namespace DorreriaEasing { }
namespace Dorreria.Games.QuestionModes { }
