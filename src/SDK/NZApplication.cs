/*
 * Exposes the SDK's shared configuration, which is created on first read.
 */
using GalraLin.Internal;

namespace GalraLin.SDK
{
    public static class NZApplication
    {
        public static NZConfiguration configuration
        {
            get { return NZCore.instance.configuration; }
        }
    }
}
