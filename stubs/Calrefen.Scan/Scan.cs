// Stand-in for the Icon device SDK (Calrefen.Scan), an outside library that cannot be had here.
// Compile surface only; the simulated device comes with the Icon device issue.
using System;

namespace Calrefen.Scan
{
    public enum LogLevel { Fatal, Error, Warning, Info, Debug, Trace }

    public delegate void LogHandler(LogLevel logLevel, string message);

    public enum CommState { Disconnected, Plugged, Connected, Blocked }

    public enum Result { Success, Running, Failed }

    public class Dictionary
    {
        public string GetValue(string key) { throw new NotImplementedException(); }
        public void SetValue(string key, string value) { throw new NotImplementedException(); }
        public string this[string key] { set { SetValue(key, value); } }
    }

    public static class Runtime
    {
        public static LogLevel MaxLogLevel { get; set; }
        public static LogHandler OnLog { get; set; }
        public static Dictionary Properties { get; } = new Dictionary();
        public static void HandleNextEvent(int timeout) { System.Threading.Thread.Sleep(100); }
    }

    public class DevLicense
    {
        public Guid[] Guids { get { throw new NotImplementedException(); } }
        public string Retrieve(Guid guid) { throw new NotImplementedException(); }
        public void Store(string license) { throw new NotImplementedException(); }
    }

    public class DevDevice
    {
        public DevDevice(string path) { }
        public event Action<CommState> OnStateChanged;
        public event Action<int, int, Result> OnProgress;
        public Dictionary Properties { get; } = new Dictionary();
        public CommState State { get; private set; }
        public DevLicense License { get; } = new DevLicense();
        public void Open() { throw new NotImplementedException(); }
        public void Close() { }
        public byte[] EepromGet(ushort key) { throw new NotImplementedException(); }
        public void Reboot() { throw new NotImplementedException(); }
        public void UpdateFirmware(byte[] data) { throw new NotImplementedException(); }
    }
}
