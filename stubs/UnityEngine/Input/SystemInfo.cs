// Stand-in for UnityEngine's SystemInfo (Unity engine, not served by any registry): reports the machine the stand-in runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;
        private static string _deviceModel;

        /// <summary>A 40-digit hex id, stable for this machine: a hash of its machine id (or its name and user).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    string source = ReadFirstLine("/etc/machine-id");
                    if (string.IsNullOrEmpty(source)) source = Environment.MachineName + "/" + Environment.UserName;
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                    _deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }

        /// <summary>The machine's product name where the system tells it, else "PC".</summary>
        public static string deviceModel
        {
            get
            {
                if (_deviceModel == null)
                {
                    string product = ReadFirstLine("/sys/class/dmi/id/product_name");
                    _deviceModel = string.IsNullOrEmpty(product) ? "PC" : product;
                }
                return _deviceModel;
            }
        }

        public static string operatingSystem
        {
            get
            {
                string bits = Environment.Is64BitOperatingSystem ? " 64bit" : string.Empty;
                return RuntimeInformation.OSDescription + bits;
            }
        }

        /// <summary>Memory the process may use, in megabytes.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
        }

        private static string ReadFirstLine(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                using (StreamReader reader = new StreamReader(path))
                {
                    string line = reader.ReadLine();
                    return line == null ? null : line.Trim();
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
