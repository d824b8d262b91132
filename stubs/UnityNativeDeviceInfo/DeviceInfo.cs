// Stand-in for the UnityNativeDeviceInfo plugin: the device's facts. Its vendor id is made once (a new
// Guid) and kept in a file in the data folder (Application.persistentDataPath), as is the identifier that
// the game stores on the device (the keychain's part).
using System;
using System.IO;
using UnityEngine;

namespace UnityNativeDeviceInfo
{
    public class DeviceInfo
    {
        const string VendorIdFile = "device_vendor_id";
        const string IdentifierFile = "device_identifier";

        static DeviceInfo instance;

        public static DeviceInfo Instance
        {
            get { return instance ?? (instance = new DeviceInfo()); }
        }

        static string PathOf(string name)
        {
            return Path.Combine(Application.persistentDataPath, name);
        }

        static string Read(string name)
        {
            var path = PathOf(name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        static void Write(string name, string value)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PathOf(name), value);
        }

        public string UDIDForVendor()
        {
            var id = Read(VendorIdFile);
            if (string.IsNullOrEmpty(id)) {
                id = Guid.NewGuid().ToString();
                Write(VendorIdFile, id);
            }
            return id;
        }

        /// <summary>The device's hardware address, taken from the vendor id since no network card is read.</summary>
        public string MacAddress()
        {
            var hex = UDIDForVendor().Replace("-", string.Empty).Substring(0, 12).ToUpperInvariant();
            return string.Join(":", hex.Substring(0, 2), hex.Substring(2, 2), hex.Substring(4, 2),
                hex.Substring(6, 2), hex.Substring(8, 2), hex.Substring(10, 2));
        }

        public string GetIdentifier()
        {
            return Read(IdentifierFile);
        }

        public void SetIdentifier(string identifier)
        {
            Write(IdentifierFile, identifier ?? string.Empty);
        }

        public void DeleteIdentifier()
        {
            var path = PathOf(IdentifierFile);
            if (File.Exists(path))
                File.Delete(path);
        }

        public string Platform() { return "android"; }

        public string Device() { return Environment.MachineName; }

        public string DeviceName() { return "Stand-in Device"; }

        public string OSVersion() { return Environment.OSVersion.VersionString; }

        public string AppVersionName() { return Application.version; }

        public string AppVersionCode()
        {
            Version version;
            return Version.TryParse(Application.version, out version) ? (version.Major * 10000 + version.Minor * 100 + Math.Max(version.Build, 0)).ToString() : "0";
        }
    }
}
