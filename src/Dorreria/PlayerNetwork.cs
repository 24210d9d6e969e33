using UnityEngine.Networking;

namespace Dorreria
{
    /// <summary>
    /// The game's network manager. Its presence in a scene makes the game run online rather than
    /// as a simulation.
    /// </summary>
    public class PlayerNetwork : NetworkManager
    {
        public static PlayerNetwork Instance
        {
            get { return singleton as PlayerNetwork; }
        }

        /// <summary>
        /// The server has gone (the teacher ended the session or quit): a pad in the game says so
        /// and goes back to the menu.
        /// </summary>
        public override void OnClientDisconnect(NetworkConnection conn)
        {
            if (PadManager.Instance)
                PadManager.Instance.InvokeReturn(DisconnectionCause.ServerLeft, 10);
            else
                base.OnClientDisconnect(conn);
        }
    }
}
