using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeviceUpdater.License
{
    /// <summary>
    /// A device license as JSON: the licensed article and the serial numbers of the devices it
    /// is for.
    /// </summary>
    public class License : IDisposable
    {
        public string ArticleName { get; set; }

        public IEnumerable<string> DeviceSerialNumbers { get; set; } = new string[0];

        /// <summary>
        /// Fills this license from its JSON text.
        /// </summary>
        public void ParseJson(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        public void Dispose()
        {
        }
    }
}
