using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// Names device types by the table in DeviceTypes.csv beside the program: lines
    /// "VID;PID;firmware regex;name", VID and PID as "0x" and four hex digits; an empty regex
    /// matches every firmware.
    /// </summary>
    internal class UpdateValidator
    {
        private const string DeviceTypesFileName = "DeviceTypes.csv";

        /// <summary>
        /// The name of the first table line that matches, or "Unknown".
        /// </summary>
        public string GetDeviceTypeName(string vid, string pid, string fw)
        {
            string table = Path.Combine(Path.GetDirectoryName(typeof(UpdateValidator).Assembly.Location), DeviceTypesFileName);
            string[] match = File.ReadAllLines(table)
                                 .Select(line => line.Split(';'))
                                 .FirstOrDefault(entry => entry.Length == 4
                                                          && entry[0].Equals(vid, StringComparison.OrdinalIgnoreCase)
                                                          && entry[1].Equals(pid, StringComparison.OrdinalIgnoreCase)
                                                          && Regex.IsMatch(fw, entry[2]));
            return match == null ? "Unknown" : match[3];
        }
    }
}
