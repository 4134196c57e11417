// Stand-in for the swipe reader's VCOM API (Calrefen.SwipeReaderVcomAPI), an outside library that
// cannot be had here: the members DeviceUpdater calls, over a simulated swipe reader (STUB_DEVICES
// entry "SWIPE") whose mode is kept in STUB_STATE (item "mode": "vcom", the default, or "vendor";
// the vendor-mode stand-in libMPR8200DevAPI reads the same item, and its Reset writes "vcom" back).
using Stubs;

namespace Calrefen.SwipeReaderVcomAPI
{
    /// <summary>
    /// Receives the API's log messages (levels 0 error, 1 warning, 2 info, higher debug).
    /// </summary>
    public class DebugHandler
    {
        public virtual void OnEvent(int nTimestamp, string cDomain, int nLevel, string cFunction, string cTemp)
        {
        }
    }

    public static class MPR8200Vcom_ApiIntf
    {
        private static bool _open;
        private static DebugHandler _debugHandler;
        private static int _debugLevel;

        public static void SetupDebugHandler(DebugHandler handler, int nDbgLvl)
        {
            _debugHandler = handler;
            _debugLevel = nDbgLvl;
        }

        /// <summary>Opens the VCOM port of a swipe reader that is attached and in VCOM mode.</summary>
        public static bool VComOpen(int vid, int pid)
        {
            string device = StubState.Find("SWIPE");
            _open = device != null && StubState.ReadText(device, "mode", "vcom") == "vcom";
            Log(2, "VComOpen", "VCOM port " + (_open ? "opened" : "not found"));
            return _open;
        }

        /// <summary>Switches the reader to vendor mode; the VCOM port is gone afterwards.</summary>
        public static void VComGotoVendorMode()
        {
            if (_open)
            {
                StubState.WriteText(StubState.Find("SWIPE"), "mode", "vendor");
                Log(2, "VComGotoVendorMode", "switched to vendor mode");
            }
            else
            {
                Log(0, "VComGotoVendorMode", "VCOM port not open");
            }
        }

        public static bool VComClose()
        {
            bool wasOpen = _open;
            _open = false;
            return wasOpen;
        }

        public static bool VComIsOpen()
        {
            return _open;
        }

        private static void Log(int level, string function, string text)
        {
            if (_debugHandler != null && level <= _debugLevel)
            {
                _debugHandler.OnEvent(System.Environment.TickCount, "VCOM", level, function, text);
            }
        }
    }
}
