/*
 * Filters the SDK's log messages by severity: each method writes to Unity's log only when logLevel
 * is at or below that method's own level, so raising logLevel silences the levels below it.
 */
using System;
using GalraLin.SDK;

namespace GalraLin.Common
{
    /// <summary>
    /// The SDK's log, written through UnityEngine.Debug for the levels that logLevel lets through.
    /// </summary>
    public static class NZDebug
    {
        public static NZConfiguration.NZDebugLevel logLevel = NZConfiguration.NZDebugLevel.Verbose;

        public static void Verbose(string message)
        {
            if (logLevel <= NZConfiguration.NZDebugLevel.Verbose)
            {
                UnityEngine.Debug.Log(message);
            }
        }

        public static void Debug(string message)
        {
            if (logLevel <= NZConfiguration.NZDebugLevel.Debug)
            {
                UnityEngine.Debug.Log(message);
            }
        }

        public static void Error(string message)
        {
            if (logLevel <= NZConfiguration.NZDebugLevel.Error)
            {
                UnityEngine.Debug.LogError(message);
            }
        }

        public static void Exception(Exception exception)
        {
            // ToString gives the exception's type, message, inner exceptions and stack trace, all
            // logged at Error level.
            Error(exception.ToString());
        }
    }
}
