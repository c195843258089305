namespace GalraLin.SDK
{
    /// <summary>
    /// The player as an identity provider signed them in, handed in by the game.
    /// </summary>
    public sealed class NZAccount
    {
        public enum NZIdpCode
        {
            Device,
            Facebook,
            AppleGameCenter,
            GSP,
            Steam,
        }

        public NZIdpCode idpCode { get; set; }
        public string userId { get; set; }
        public string accessToken { get; set; }

        /// <summary>
        /// Game Center's signature material.
        /// </summary>
        public string publicKeyUrl { get; set; }
        public string signature { get; set; }
        public string salt { get; set; }
        public string timestamp { get; set; }

        /// <summary>
        /// GSP's own app credentials.
        /// </summary>
        public string gspAppId { get; set; }
        public string gspAppSecret { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(this.userId);
        }
    }
}
