using System;
using Newtonsoft.Json.Linq;

namespace DeviceUpdater.License
{
    /// <summary>
    /// Opens the envelope of a license file: a JSON object whose "License" member holds the
    /// license JSON. The device checks the license; this program only reads it.
    /// </summary>
    public class Crypto : IDisposable
    {
        public string UnwrapJson(string json)
        {
            return JObject.Parse(json)["License"].ToString();
        }

        public void Dispose()
        {
        }
    }
}
