/*
 * Holds the player id from the platform sign-in. currentPlayer reads the SDK's shared state and is
 * null until a sign-in succeeds.
 */
using GalraLin.Internal;

namespace GalraLin.SDK
{
    /// <summary>
    /// The signed-in player on this device.
    /// </summary>
    public sealed class NZLocalPlayer
    {
        public static NZLocalPlayer currentPlayer
        {
            get { return NZCore.instance.localPlayer; }
        }

        public string playerId { get; private set; }

        internal NZLocalPlayer(string playerId)
        {
            this.playerId = playerId;
        }
    }
}
