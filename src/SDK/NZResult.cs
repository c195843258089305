namespace GalraLin.SDK
{
    /// <summary>
    /// The outcome of a request: code 0 is success; 2001 is a timeout or a reset session.
    /// </summary>
    public sealed class NZResult
    {
        public int code { get; private set; }

        public string description { get; private set; }

        public NZResult(int code) : this(code, null)
        {
        }

        public NZResult(int code, string description)
        {
            this.code = code;
            this.description = description;
        }
    }
}
