// Shared part of the managed stand-ins in stubs/ (not a vendor library): the attached devices and
// what is kept for them, the same as native/stubstate.h. STUB_DEVICES names the attached devices,
// separated by ';'; STUB_STATE is the folder (default /tmp/deviceupdater-stubs) with one folder per
// device, named after its entry with '\', '/', '&' and ':' turned into '_', one file per item.
using System;
using System.IO;
using System.Linq;

namespace Stubs
{
    internal static class StubState
    {
        public static string[] Devices
        {
            get { return (Environment.GetEnvironmentVariable("STUB_DEVICES") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>The first attached device whose entry starts with prefix, or null.</summary>
        public static string Find(string prefix)
        {
            return Devices.FirstOrDefault(d => d.StartsWith(prefix));
        }

        public static string PathOf(string device, string item)
        {
            string dir = Environment.GetEnvironmentVariable("STUB_STATE");
            if (string.IsNullOrEmpty(dir))
            {
                dir = "/tmp/deviceupdater-stubs";
            }
            string name = new string(device.Select(c => "\\/&:".IndexOf(c) >= 0 ? '_' : c).ToArray());
            Directory.CreateDirectory(Path.Combine(dir, name));
            return Path.Combine(dir, name, item);
        }

        /// <summary>The item's bytes, or null when not kept.</summary>
        public static byte[] Read(string device, string item)
        {
            string path = PathOf(device, item);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static void Write(string device, string item, byte[] data)
        {
            File.WriteAllBytes(PathOf(device, item), data);
        }

        /// <summary>The item's first line, or fallback when not kept.</summary>
        public static string ReadText(string device, string item, string fallback)
        {
            string path = PathOf(device, item);
            return File.Exists(path) ? File.ReadAllLines(path).FirstOrDefault() ?? "" : fallback;
        }

        public static void WriteText(string device, string item, string text)
        {
            File.WriteAllText(PathOf(device, item), text);
        }
    }
}
