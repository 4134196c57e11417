// Stand-in for the Icon device SDK (Calrefen.Scan), an outside library that cannot be had here: the
// members IconDevice and CalrefenScanApiLogAdapter call, over one simulated Icon device (STUB_DEVICES
// entry "ICON", VID 6850 / PID 512). Kept in STUB_STATE (folder "ICON"): firmware.bin (the last
// firmware written), firmware_version, firmware_compile_date, firmware_compile_time, serial_number,
// production_id, pcb_revision ("major.minor"), the device settings written (one item per key, e.g.
// Settings.NoInitTimeout), license_<guid> (the inner license JSON), and blocked (present: another
// program holds the device, which then reports Blocked). Items that are not kept have plain defaults.
//
// Events: state changes and progress are queued by the runtime and delivered, in order, by
// HandleNextEvent on the thread that calls it. Timing: Open finds the device (Plugged at once) and
// initialises it (Connected InitTime later). A reboot (Reboot, or the end of a firmware update) drops
// the device (Disconnected), brings it back after RebootTime (Plugged), and it stays uninitialised for
// its setting Settings.NoInitTimeout in seconds (default 10) before it is Connected again. The device
// answers requests (firmware properties, EEPROM, settings, licenses, update, reboot) only while it is
// Connected; Close ends the session and reports Disconnected.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Stubs;

namespace Calrefen.Scan
{
    /// <summary>Log levels, most severe first: a message passes when its level is at most MaxLogLevel.</summary>
    public enum LogLevel { Fatal, Error, Warning, Info, Debug, Trace }

    public delegate void LogHandler(LogLevel logLevel, string message);

    public enum CommState { Disconnected, Plugged, Connected, Blocked }

    public enum Result { Success, Running, Failed }

    /// <summary>Named string values of the runtime or of a device.</summary>
    public class Dictionary
    {
        private readonly Func<string, string> _get;
        private readonly Action<string, string> _set;

        internal Dictionary(Func<string, string> get, Action<string, string> set)
        {
            _get = get;
            _set = set;
        }

        public string GetValue(string key)
        {
            return _get(key);
        }

        public void SetValue(string key, string value)
        {
            _set(key, value);
        }

        public string this[string key] { set { SetValue(key, value); } }
    }

    public static class Runtime
    {
        /// <summary>How long HandleNextEvent(0) waits for an event.</summary>
        private const int PollInterval = 100;
        private const string FileVersion = "1.0";

        private static readonly Queue<Action> _events = new Queue<Action>();
        /// <summary>Held while an event is delivered, so that events arrive in order whichever thread pumps.</summary>
        private static readonly object _delivering = new object();
        private static string _vendorKey = "";

        public static LogLevel MaxLogLevel { get; set; } = LogLevel.Warning;

        public static LogHandler OnLog { get; set; }

        public static Dictionary Properties { get; } = new Dictionary(GetProperty, SetProperty);

        /// <summary>
        /// Delivers the next queued event on the calling thread; waits up to timeout ms for one
        /// (0: the runtime's poll interval of 100 ms) and returns without one when none came.
        /// </summary>
        public static void HandleNextEvent(int timeout)
        {
            int wait = timeout > 0 ? timeout : PollInterval;
            Stopwatch watch = Stopwatch.StartNew();
            if (!Monitor.TryEnter(_delivering, wait))
            {
                return;
            }
            try
            {
                Action next;
                lock (_events)
                {
                    while (_events.Count == 0)
                    {
                        int left = wait - (int)watch.ElapsedMilliseconds;
                        if (left <= 0)
                        {
                            return;
                        }
                        Monitor.Wait(_events, left);
                    }
                    next = _events.Dequeue();
                }
                next();
            }
            finally
            {
                Monitor.Exit(_delivering);
            }
        }

        internal static void Post(Action raise)
        {
            lock (_events)
            {
                _events.Enqueue(raise);
                Monitor.PulseAll(_events);
            }
        }

        internal static void Log(LogLevel level, string message)
        {
            LogHandler onLog = OnLog;
            if (onLog != null && level <= MaxLogLevel)
            {
                onLog(level, message);
            }
        }

        private static string GetProperty(string key)
        {
            // The runtime's compile time is its build: the time its assembly was written.
            DateTime built = File.GetLastWriteTime(typeof(Runtime).Assembly.Location);
            switch (key)
            {
                case "Module.CompileDate": return built.ToString("MMM dd yyyy", System.Globalization.CultureInfo.InvariantCulture);
                case "Module.CompileTime": return built.ToString("HH:mm:ss");
                case "Module.FileVersion": return FileVersion;
                case "Module.VendorKey": return _vendorKey;
                default: throw new ArgumentException("unknown runtime property " + key);
            }
        }

        private static void SetProperty(string key, string value)
        {
            if (key != "Module.VendorKey")
            {
                throw new ArgumentException("runtime property " + key + " cannot be set");
            }
            _vendorKey = value;
        }
    }

    /// <summary>The licenses stored in the device.</summary>
    public class DevLicense
    {
        private readonly DevDevice _device;

        internal DevLicense(DevDevice device)
        {
            _device = device;
        }

        public Guid[] Guids
        {
            get
            {
                string dir = Path.GetDirectoryName(StubState.PathOf(_device.ConnectedEntry, "license_"));
                return Directory.GetFiles(dir, "license_*")
                                .Select(f => Guid.Parse(Path.GetFileName(f).Substring("license_".Length)))
                                .ToArray();
            }
        }

        public string Retrieve(Guid guid)
        {
            byte[] license = StubState.Read(_device.ConnectedEntry, "license_" + guid);
            if (license == null)
            {
                throw new ArgumentException("no license " + guid + " stored");
            }
            return Encoding.UTF8.GetString(license);
        }

        /// <summary>
        /// Stores a license file (the envelope {"License": {...}}) under the license's Guid when its
        /// DeviceSerialNumbers lists the device's serial number.
        /// </summary>
        public void Store(string license)
        {
            string entry = _device.ConnectedEntry;
            JToken inner = JObject.Parse(license)["License"];
            Guid guid = Guid.Parse((string)inner["Guid"]);
            string serialNumber = _device.SerialNumber;
            if (!(inner["DeviceSerialNumbers"] is JArray serialNumbers) || !serialNumbers.Any(s => (string)s == serialNumber))
            {
                throw new ArgumentException("license " + guid + " does not list serial number " + serialNumber);
            }
            StubState.WriteText(entry, "license_" + guid, inner.ToString());
            Runtime.Log(LogLevel.Info, "License " + guid + " stored");
        }
    }

    /// <summary>One Icon device; null as path means the first attached one.</summary>
    public class DevDevice
    {
        private const int InitTime = 200;
        private const int RebootTime = 1000;
        private const int BlockSize = 4096;
        private const int BlockTime = 50;
        private const string DefaultNoInitTimeout = "10";

        private readonly object _sync = new object();
        private readonly string _path;
        private string _entry;
        private bool _open;
        /// <summary>Counts Open and Close; a timed step of an earlier session is dropped.</summary>
        private int _session;
        private string _openFlags = "0x0";

        public DevDevice(string path)
        {
            _path = path;
            Properties = new Dictionary(GetProperty, SetProperty);
            License = new DevLicense(this);
        }

        public event Action<CommState> OnStateChanged;

        public event Action<int, int, Result> OnProgress;

        public Dictionary Properties { get; }

        public CommState State { get; private set; }

        public DevLicense License { get; }

        /// <summary>The STUB_DEVICES entry of the open device while it is Connected: only then it answers requests.</summary>
        internal string ConnectedEntry
        {
            get
            {
                if (!_open || State != CommState.Connected)
                {
                    throw new InvalidOperationException("Icon device not connected");
                }
                return _entry;
            }
        }

        public void Open()
        {
            lock (_sync)
            {
                string entry = StubState.Find(_path ?? "ICON");
                if (entry == null)
                {
                    Runtime.Log(LogLevel.Error, "No Icon device attached");
                    throw new InvalidOperationException("No Icon device attached");
                }
                _entry = entry;
                _open = true;
                _session++;
                Runtime.Log(LogLevel.Info, "Opening " + entry + " with flags " + _openFlags);
                if (StubState.Read(entry, "blocked") != null)
                {
                    Runtime.Log(LogLevel.Warning, entry + " is held by another program");
                    SetState(CommState.Blocked);
                    return;
                }
                SetState(CommState.Plugged);
                After(InitTime, () => SetState(CommState.Connected));
            }
        }

        /// <summary>Ends the session; it is reported as Disconnected, also while the device is rebooting.</summary>
        public void Close()
        {
            lock (_sync)
            {
                if (_open)
                {
                    _open = false;
                    _session++;
                    Runtime.Log(LogLevel.Info, "Closing " + _entry);
                    SetState(CommState.Disconnected);
                }
            }
        }

        /// <summary>The kept serial_number, else ICON0001.</summary>
        internal string SerialNumber
        {
            get { return StubState.ReadText(ConnectedEntry, "serial_number", "ICON0001"); }
        }

        public byte[] EepromGet(ushort key)
        {
            string entry = ConnectedEntry;
            switch (key)
            {
                case 0:
                    return Encoding.ASCII.GetBytes(SerialNumber);
                case 1:
                    return Encoding.ASCII.GetBytes(StubState.ReadText(entry, "production_id", "ICON-01"));
                case 2:
                    // Byte 0 is the format (0), bytes 1 and 2 the revision's major and minor.
                    string[] pcbRev = StubState.ReadText(entry, "pcb_revision", "1.0").Split('.');
                    return new byte[] { 0, byte.Parse(pcbRev[0]), byte.Parse(pcbRev[1]) };
                default:
                    throw new ArgumentException("unknown EEPROM key " + key);
            }
        }

        public void Reboot()
        {
            lock (_sync)
            {
                string entry = ConnectedEntry;
                Runtime.Log(LogLevel.Info, "Rebooting " + entry);
                Restart(entry);
            }
        }

        /// <summary>
        /// Writes the firmware in blocks of 4 KB, one progress step each (Running), then reports
        /// Success and reboots; an empty image fails. A firmware whose first line is
        /// ":FW-Version_ x.y" makes the device report version x.y afterwards.
        /// </summary>
        public void UpdateFirmware(byte[] data)
        {
            string entry;
            int session;
            lock (_sync)
            {
                entry = ConnectedEntry;
                session = _session;
            }
            Runtime.Log(LogLevel.Info, "Updating the firmware of " + entry + " (" + data.Length + " bytes)");
            int steps = Math.Max(1, (data.Length + BlockSize - 1) / BlockSize);
            new Thread(() =>
            {
                if (data.Length == 0)
                {
                    Runtime.Log(LogLevel.Error, "Empty firmware image");
                    Progress(0, steps, Result.Failed);
                    return;
                }
                for (int step = 1; step < steps; step++)
                {
                    Thread.Sleep(BlockTime);
                    Progress(step, steps, Result.Running);
                }
                Thread.Sleep(BlockTime);
                StubState.Write(entry, "firmware.bin", data);
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.ASCII))
                {
                    string firstLine = reader.ReadLine() ?? "";
                    if (firstLine.StartsWith(":FW-Version_ "))
                    {
                        StubState.WriteText(entry, "firmware_version", firstLine.Substring(13).Trim());
                    }
                }
                Runtime.Log(LogLevel.Info, "Firmware of " + entry + " written, rebooting");
                Progress(steps, steps, Result.Success);
                lock (_sync)
                {
                    if (session == _session)
                    {
                        Restart(entry);
                    }
                }
            }) { IsBackground = true, Name = "IconFirmwareUpdate" }.Start();
        }

        private string GetProperty(string key)
        {
            switch (key)
            {
                case "Firmware.CompileDate": return StubState.ReadText(ConnectedEntry, "firmware_compile_date", "Jan 15 2024");
                case "Firmware.CompileTime": return StubState.ReadText(ConnectedEntry, "firmware_compile_time", "12:00:00");
                case "Firmware.FirmwareVersion": return StubState.ReadText(ConnectedEntry, "firmware_version", "1.0");
                default: throw new ArgumentException("unknown device property " + key);
            }
        }

        /// <summary>Settings.OpenFlags tells Open how to open the device; other settings are written to the device.</summary>
        private void SetProperty(string key, string value)
        {
            if (!key.StartsWith("Settings."))
            {
                throw new ArgumentException("device property " + key + " cannot be set");
            }
            if (key == "Settings.OpenFlags")
            {
                _openFlags = value;
            }
            else
            {
                StubState.WriteText(ConnectedEntry, key, value);
                Runtime.Log(LogLevel.Debug, key + " = " + value);
            }
        }

        /// <summary>Drops the device, brings it back after RebootTime and initialises it after its NoInitTimeout.</summary>
        private void Restart(string entry)
        {
            int noInitTimeout = int.Parse(StubState.ReadText(entry, "Settings.NoInitTimeout", DefaultNoInitTimeout)) * 1000;
            SetState(CommState.Disconnected);
            After(RebootTime, () =>
            {
                SetState(CommState.Plugged);
                After(noInitTimeout, () => SetState(CommState.Connected));
            });
        }

        /// <summary>Runs a step of the current session after ms, unless the session has ended by then.</summary>
        private void After(int ms, Action step)
        {
            int session = _session;
            new Thread(() =>
            {
                Thread.Sleep(ms);
                lock (_sync)
                {
                    if (session == _session)
                    {
                        step();
                    }
                }
            }) { IsBackground = true, Name = "IconDeviceTimer" }.Start();
        }

        private void SetState(CommState state)
        {
            State = state;
            Runtime.Log(LogLevel.Debug, "State " + state);
            Runtime.Post(() => OnStateChanged?.Invoke(state));
        }

        private void Progress(int step, int steps, Result result)
        {
            Runtime.Post(() => OnProgress?.Invoke(step, steps, result));
        }
    }
}
