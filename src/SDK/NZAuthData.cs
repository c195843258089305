namespace GalraLin.SDK
{
    /// <summary>
    /// The platform's sign-in: the player and the platform's access token (zat).
    /// </summary>
    public sealed class NZAuthData
    {
        public string playerId { get; private set; }

        public string valrinorAccessToken { get; private set; }

        public NZAuthData(string playerId, string valrinorAccessToken)
        {
            this.playerId = playerId;
            this.valrinorAccessToken = valrinorAccessToken;
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(this.playerId) && !string.IsNullOrEmpty(this.valrinorAccessToken);
        }
    }
}
