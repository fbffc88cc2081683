// Replacement for the printer SDK's helpers (ZSDK_API.Util.Internal); see stubs/ZSDK_API.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace ZSDK_API.Util.Internal
{
    public static class StringUtilities
    {
        public static byte[] GetBytes(string s)
        {
            return GetBytes(s, "utf-8");
        }

        public static byte[] GetBytes(string s, string encoding)
        {
            return Encoding.GetEncoding(encoding).GetBytes(s);
        }

        public static string GetString(byte[] bytes, string encoding)
        {
            return Encoding.GetEncoding(encoding).GetString(bytes);
        }

        /// <summary>The lowest index at or after start of any of the strings, or -1.</summary>
        public static int IndexOf(string s, string[] toFind, int start)
        {
            int result = -1;
            foreach (string candidate in toFind)
            {
                int i = s.IndexOf(candidate, start, StringComparison.Ordinal);
                if (i != -1 && (result == -1 || i < result))
                    result = i;
            }
            return result;
        }
    }

    public static class ZPLUtilities
    {
        /// <summary>The format prefix that the SDK's own ZPL strings are written with.</summary>
        public const string ZPL_INTERNAL_FORMAT_PREFIX = "^";

        /// <summary>
        /// Gives ZPL written with the internal prefix in the prefix the printer expects; both are
        /// the caret here, so the text is sent as written.
        /// </summary>
        public static string DecorateWithFormatPrefix(string zpl)
        {
            return zpl;
        }
    }

    public static class Sleeper
    {
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }

    public static class PlatformInfo
    {
        /// <summary>True when the platform's barcode adapter can be created.</summary>
        public static bool HasBarcodeScanner
        {
            get
            {
                return ZebraPlatformUtil.ZebraPlatformUtilFactory.GetPlatformClassInstance("ZebraPlatformUtil.BarcodeAdapterImpl") != null;
            }
        }

        /// <summary>A value under HKEY_LOCAL_MACHINE\key, or null when there is none.</summary>
        public static object GetWindowsRegistryValue(string key, string name)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key))
            {
                return registryKey == null ? null : registryKey.GetValue(name);
            }
        }
    }

    /// <summary>Settings of the replacement, read from the environment.</summary>
    public static class Settings
    {
        public static string Get(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}

namespace ZSDK_API.Util.Internal.ZebraPlatformUtil
{
    public static class ZebraPlatformUtilFactory
    {
        /// <summary>
        /// Creates the named class from ZebraPlatformUtil.dll in the program's folder; null when
        /// the file, the class or its construction fails.
        /// </summary>
        public static object GetPlatformClassInstance(string className)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZebraPlatformUtil.dll");
                return Assembly.LoadFrom(path).CreateInstance(className);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
