using System;
using GalraLin.SDK;

namespace GalraLin.Internal
{
    /// <summary>
    /// The SDK's state: configuration, the signed-in player and the platform session.
    /// </summary>
    internal sealed class NZCore
    {
        public static readonly NZCore instance = new NZCore();

        private NZConfiguration _configuration;

        /// <summary>
        /// Read from the shared data file on first use, unless one was handed in before.
        /// </summary>
        public NZConfiguration configuration
        {
            get
            {
                if (this._configuration == null)
                {
                    this._configuration = new NZConfiguration();
                }
                return this._configuration;
            }
            set { this._configuration = value; }
        }

        public NZLocalPlayer localPlayer { get; set; }

        public NZAuthData authData { get; set; }

        public NZSessionConnection session { get; private set; }

        private NZCore()
        {
            this.session = new NZSessionConnection();
        }

        public void RunOnMainThread(Action action)
        {
            NZUnity.instance.controller.RunOnMainThread(action);
        }
    }
}
