namespace GalraLin.SDK
{
    /// <summary>
    /// The SDK inside Unity: its version and the controller that runs its work on the main thread.
    /// </summary>
    public sealed class NZUnity
    {
        public static readonly string sdkVersion = "1.0.0";

        private static readonly NZUnity _instance = new NZUnity();

        public static NZUnity instance
        {
            get { return _instance; }
        }

        public NZUnityController controller { get; private set; }

        private NZUnity()
        {
            this.controller = new NZUnityController();
        }
    }
}
