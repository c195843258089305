/*
 * Exposes the device id and model, both read once from the runtime; the id is a hash of the
 * machine name.
 */
using GalraLin.Internal;

namespace GalraLin.SDK
{
    public static class NZSystem
    {
        public static string deviceId
        {
            get { return NZSystemInternal.instance.deviceId; }
        }

        public static string deviceModel
        {
            get { return NZSystemInternal.instance.deviceModel; }
        }
    }
}
