/*
 * Reads device facts once, in the singleton's constructor, from the .NET runtime. These are the OS
 * platform and version, the CPU architecture as the model, a hash of the machine name as the id,
 * region and language codes, the first active non-loopback network's type and the entry assembly's
 * name. The values are fixed for the process, so a network or region change after start is not
 * seen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace GalraLin.Internal
{
    /// <summary>
    /// Facts of the device the SDK runs on. A desktop has no carrier or hardware serial, so those
    /// are empty.
    /// </summary>
    internal sealed class NZSystemInternal
    {
        public static readonly NZSystemInternal instance = new NZSystemInternal();

        public string os { get; private set; }
        public string osVersion { get; private set; }
        public string deviceModel { get; private set; }
        public string deviceId { get; private set; }
        public string serialNo { get; private set; }
        public string countryCode { get; private set; }
        public string languageCode { get; private set; }
        public string telecom { get; private set; }
        public string networkType { get; private set; }
        public string bundleId { get; private set; }

        private NZSystemInternal()
        {
            this.os = Environment.OSVersion.Platform.ToString();
            this.osVersion = Environment.OSVersion.Version.ToString();
            // The model is the architecture's name, e.g. X64 or Arm64.
            this.deviceModel = RuntimeInformation.OSArchitecture.ToString();
            // The machine's name hashed, so it is the same on every run on one machine.
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                // The 20 hash bytes become 40 lowercase hex digits; for example, bytes shown as
                // "0A-FF" become "0aff".
                this.deviceId = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
            this.serialNo = string.Empty;
            this.countryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            this.languageCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            this.telecom = string.Empty;
            // Takes the first interface that is up and not loopback, in the order the OS lists
            // them. With Wi-Fi and Ethernet both up, the result depends on that order; with none
            // up, the network type is empty.
            var network = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(networkInterface =>
                networkInterface.OperationalStatus == OperationalStatus.Up
                && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            this.networkType = network == null ? string.Empty : network.NetworkInterfaceType.ToString();
            var entryAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null in some hosts, which leaves the bundle id empty.
            this.bundleId = entryAssembly == null ? string.Empty : entryAssembly.GetName().Name;
        }
    }
}
