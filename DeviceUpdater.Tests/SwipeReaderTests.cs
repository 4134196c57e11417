/*
 * Tests SwipeReaderDevice through TestHost. The attached reader keeps its mode ("vcom" or
 * "vendor") and its written firmware, bootloader and configuration as items. A controller scan
 * switches the reader to vendor mode and connects it. Disconnecting, or finishing an update,
 * reboots it into VCOM mode, after which the controller drops it. Update tests start through the
 * shared MainController, collect progress and finish events, and remove their handlers in finally
 * blocks so that other tests on the same controller see none of them. Some tests call ApiIntf
 * directly to check open state and error codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Calrefen.SwipeReaderDevAPI;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// SwipeReaderDevice with the swipe reader's stand-ins (STUB_DEVICES entry "SWIPE"): the VCOM
    /// API that switches it to vendor mode, and the vendor-mode API MPR8200DevAPI.
    /// </summary>
    public class SwipeReaderTests
    {
        /// <summary>
        /// Name under which TestHost attaches the reader and keeps its items.
        /// </summary>
        private const string Swipe = "SWIPE";

        private static MainController Controller
        {
            get { return TestHost.Controller; }
        }

        /// <summary>
        /// Reads the kept mode item. File.ReadAllText throws while the reader has never written it,
        /// so the test of a reader left in VCOM checks that the file does not exist.
        /// </summary>
        private static string Mode
        {
            get { return File.ReadAllText(TestHost.Kept(Swipe, "mode")); }
        }

        /// <summary>Scans for the attached reader, which the scan switches from VCOM to vendor mode.</summary>
        private static SwipeReaderDevice Connect()
        {
            // as gives null for any other device type, and the next assert then fails.
            var device = TestHost.Connect() as SwipeReaderDevice;
            Assert.NotNull(device);
            Assert.True(device.Connected);
            return device;
        }

        /// <summary>Waits until the controller has dropped the device after a finished update.</summary>
        private static void WaitDisconnected()
        {
            // Polls at most 100 times at 100 ms, about 10 s, and fails if the device is still held
            // after that.
            for (int i = 0; i < 100 && Controller.Device != null; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Null(Controller.Device);
        }

        [Fact]
        public void ScanSwitchesReaderFromVcomToVendorModeAndShowsItsData()
        {
            TestHost.Attach(Swipe);
            // No mode is kept, so the reader starts in VCOM mode and the scan must switch it.
            TestHost.Keep(Swipe, "firmware_version", "18.3");

            SwipeReaderDevice device = Connect();

            Assert.Equal("vendor", Mode);
            Assert.Equal("18.3", TestHost.Window.CurrentFirmware);
            Assert.Equal("0x1AC2", TestHost.Window.CurrentVid);
            Assert.Equal("0x0030", TestHost.Window.CurrentPid);
            // No compile date or time is kept, yet the device reports this value.
            Assert.Equal("Jan 1 2020 12:00:00", device.FirmwareCompileDateTime);
            Assert.Equal("MPR8200DevAPI", device.Api);
            Assert.Equal("1", device.ApiMajor);
            Assert.Equal("0", device.ApiMinor);
        }

        [Fact]
        public void ScanOpensReaderAlreadyInVendorModeDirectly()
        {
            TestHost.Attach(Swipe);
            // A reader kept in vendor mode is opened without a switch and stays in vendor mode.
            TestHost.Keep(Swipe, "mode", "vendor");

            Connect();

            Assert.Equal("vendor", Mode);
        }

        [Fact]
        public void DisconnectRebootsReaderIntoVcomMode()
        {
            TestHost.Attach(Swipe);
            Connect();

            // Disconnecting both drops the device and reboots the reader into VCOM mode.
            Controller.Disconnect();

            Assert.Null(Controller.Device);
            Assert.Equal("vcom", Mode);
        }

        [Fact]
        public void FirmwareUpdateReportsProgressKeepsFirmwareAndNewVersionIsShown()
        {
            TestHost.Attach(Swipe);
            Connect();
            // A tagged firmware: the version line "18.4" followed by two data records and an end
            // record.
            byte[] firmware = Encoding.ASCII.GetBytes(":FW-Version_ 18.4\r\n:10000000A1B2\r\n:10001000C3D4\r\n:00000001FF\r\n");
            var progress = new List<int>();
            EventHandler<UpdateProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.ProgressValue);
            Controller.FirmwareUpdateProgressChanged += onProgress;
            try
            {
                UpdateFinishedEventArgs result = TestHost.RunToFinish(h => Controller.FirmwareUpdateFinished += h,
                                                                      () => Assert.True(Controller.SetFirmware(firmware)));
                Assert.True(result.Successful);
            }
            finally
            {
                Controller.FirmwareUpdateProgressChanged -= onProgress;
            }

            // The first progress value is -1, followed by four equal steps up to 100.
            Assert.Equal(new[] { -1, 25, 50, 75, 100 }, progress);
            Assert.Equal(firmware, File.ReadAllBytes(TestHost.Kept(Swipe, "firmware.bin")));
            WaitDisconnected();
            // After the update, the reader rebooted into VCOM mode, so the next scan switches it
            // again and shows the tagged version.
            Assert.Equal("vcom", Mode);
            Connect();
            Assert.Equal("18.4", TestHost.Window.CurrentFirmware);
        }

        [Fact]
        public void BootloaderUpdateReportsThroughTheFirmwareEventsAndKeepsBootloader()
        {
            TestHost.Attach(Swipe);
            Connect();
            // Two lines of bootloader. Their progress runs 0, 50, 100.
            byte[] bootloader = Encoding.ASCII.GetBytes(":10000000B00710AD\r\n:00000001FF\r\n");
            var progress = new List<int>();
            EventHandler<UpdateProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.ProgressValue);
            Controller.BootloaderUpdateProgressChanged += onProgress;
            // The handler is subscribed to both event kinds, so the list shows whichever kind
            // reports.
            Controller.FirmwareUpdateProgressChanged += onProgress;
            try
            {
                // SwipeReaderDevice sends a bootloader update through the firmware update handler:
                // its progress and successful finish arrive as firmware events.
                UpdateFinishedEventArgs result = TestHost.RunToFinish(h => Controller.FirmwareUpdateFinished += h,
                                                                      () => Assert.True(Controller.SetBootloader(bootloader)));
                Assert.True(result.Successful);
            }
            finally
            {
                Controller.BootloaderUpdateProgressChanged -= onProgress;
                Controller.FirmwareUpdateProgressChanged -= onProgress;
            }

            Assert.Equal(new[] { 0, 50, 100 }, progress);
            Assert.Equal(bootloader, File.ReadAllBytes(TestHost.Kept(Swipe, "bootloader.bin")));
            // The bootloader is kept apart from firmware, and no firmware was written.
            Assert.False(File.Exists(TestHost.Kept(Swipe, "firmware.bin")));
            WaitDisconnected();
        }

        [Fact]
        public void ConfigurationUpdateIsKeptAndReadBack()
        {
            TestHost.Attach(Swipe);
            Connect();
            // Binary bytes, including 0x00 and 0xFF, must come back unchanged.
            byte[] config = { 0x43, 0x46, 0x47, 0x00, 0x01, 0xFF };

            UpdateFinishedEventArgs result = TestHost.RunToFinish(h => Controller.ConfigUpdateFinished += h,
                                                                  () => Assert.True(Controller.SetConfig(config)));

            Assert.True(result.Successful);
            Assert.Equal(config, File.ReadAllBytes(TestHost.Kept(Swipe, "config.bin")));
            WaitDisconnected();
            // The configuration is read back on a new connection, after the reader rebooted.
            Assert.Equal(config, Connect().GetConfig());
        }

        [Fact]
        public void ForceRelapseToVcomModeRebootsReaderLeftInVendorMode()
        {
            TestHost.Attach(Swipe);
            // A reader left in vendor mode with no controller device.
            TestHost.Keep(Swipe, "mode", "vendor");

            // Forcing the relapse reboots the reader into VCOM mode and leaves the vendor API
            // closed.
            Controller.ForceSwipeReaderDevicesRelapseToVComMode();

            Assert.Equal("vcom", Mode);
            Assert.False(ApiIntf.IsDeviceOpen());
            Assert.Null(Controller.Device);
        }

        [Fact]
        public void ForceRelapseToVcomModeLeavesReaderInVcomModeAlone()
        {
            TestHost.Attach(Swipe);

            // A reader already in VCOM mode is not rebooted, so the mode item is never written.
            Controller.ForceSwipeReaderDevicesRelapseToVComMode();

            Assert.False(File.Exists(TestHost.Kept(Swipe, "mode")));
            Assert.False(ApiIntf.IsDeviceOpen());
        }

        [Fact]
        public void FailedFirmwareUpdateFinishesOnceUnsuccessfullyWithItsErrorText()
        {
            TestHost.Attach(Swipe);
            Connect();
            int finishes = 0;
            int error = 0;
            // Counts finishes apart from the handler of RunToFinish, and reads the last error code
            // while the failed update's error is still current.
            EventHandler<UpdateFinishedEventArgs> onFinish = (s, e) =>
            {
                finishes++;
                error = ApiIntf.GetLastErrorCode();
            };
            Controller.FirmwareUpdateFinished += onFinish;
            try
            {
                UpdateFinishedEventArgs result = TestHost.RunToFinish(h => Controller.FirmwareUpdateFinished += h,
                                                                      () => Assert.True(Controller.SetFirmware(new byte[0])));
                Assert.False(result.Successful);
                WaitDisconnected();
            }
            finally
            {
                Controller.FirmwareUpdateFinished -= onFinish;
            }

            // The failure raises the finished event exactly once, carrying the firmware update
            // error code.
            Assert.Equal(1, finishes);
            Assert.Equal(ApiIntf.MPR8200ERR_FWUPDATE_FAILED, error);
            Assert.Equal("Firmware update failed", ApiIntf.GetErrorTextDotNet(error));
            Assert.False(File.Exists(TestHost.Kept(Swipe, "firmware.bin")));
        }

        [Fact]
        public void ReaderInVcomModeDoesNotOpenInVendorModeWithItsErrorText()
        {
            TestHost.Attach(Swipe);

            // 6850 and 48 are the decimal forms of 0x1AC2 and 0x0030. Without a scan the reader is
            // still in VCOM mode, so the vendor API does not find it.
            Assert.False(ApiIntf.OpenDevice(6850, 48));

            Assert.Equal(ApiIntf.MPR8200ERR_DEVICE_NOT_FOUND, ApiIntf.GetLastErrorCode());
            // GetErrorTextDotNet turns the last error code into its message text.
            Assert.Equal("Device not found", ApiIntf.GetErrorTextDotNet(ApiIntf.GetLastErrorCode()));
        }
    }
}
