/*
 * Exercises PageScanDevice end to end through TestHost. A test attaches the scanner by its
 * STUB_DEVICES name, seeds kept items that the scan then reads, connects through a controller
 * scan, and checks either the device's properties or the items the device wrote back. Updates go
 * through the shared MainController and are awaited with TestHost.RunToFinish. It takes an action
 * that subscribes a handler to the matching finished event and the call that starts the update,
 * and it returns that event's arguments. Firmware and configuration updates make the controller
 * drop the device, so those tests poll until Controller.Device is null before they reconnect and
 * read the new state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Calrefen.FullPage;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// PageScanDevice with the PageScanApi stand-in (STUB_DEVICES entry "PAGESCAN").
    /// </summary>
    public class PageScanTests
    {
        /// <summary>
        /// Name of the attached scanner. Attach, Keep and Kept all locate the same device state by
        /// it.
        /// </summary>
        private const string Scanner = "PAGESCAN";

        /// <summary>
        /// Every test uses this one controller from TestHost, so Controller.Device and event
        /// subscriptions last across the calls of a test.
        /// </summary>
        private static MainController Controller => TestHost.Controller;

        /// <summary>Attaches the scanner with the given kept items and connects it by a scan.</summary>
        private static PageScanDevice Connect(params string[] itemsAndValues)
        {
            // Attaching comes before keeping, so the kept items belong to the scanner that the
            // scan below will find.
            TestHost.Attach(Scanner);
            // Arguments are read in pairs of item and value: Connect("firmware_version", "4.12")
            // keeps one item. An odd count makes itemsAndValues[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < itemsAndValues.Length; i += 2)
            {
                // Values are kept as their ASCII bytes. Tests that need raw bytes, such as a PCB
                // revision, call Keep directly.
                TestHost.Keep(Scanner, itemsAndValues[i], Encoding.ASCII.GetBytes(itemsAndValues[i + 1]));
            }
            return Reconnect();
        }

        private static PageScanDevice Reconnect()
        {
            // IsType fails the test both when the scan finds nothing (null) and when it finds
            // another device type. Otherwise it returns the typed device.
            var device = Assert.IsType<PageScanDevice>(TestHost.Connect());
            Assert.True(device.Connected);
            return device;
        }

        /// <summary>
        /// Reads an item the device wrote. File.ReadAllText throws if the device never wrote that
        /// item.
        /// </summary>
        private static string KeptText(string item) => File.ReadAllText(TestHost.Kept(Scanner, item));

        private static string TempFile(string text)
        {
            // A fresh GUID name, in the "N" format of 32 hex digits without hyphens, gives each
            // call its own file, because SetFirmware, SetConfig and SetFont take a path.
            string path = Path.Combine(TestHost.StateDir, Guid.NewGuid().ToString("N"));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Waits until the controller has dropped the rebooting device.</summary>
        private static void WaitForDisconnect()
        {
            // Polls at most 100 times at 100 ms, about 10 s in all, and fails if the controller
            // still holds a device after that.
            for (int i = 0; i < 100 && Controller.Device != null; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Null(Controller.Device);
        }

        [Fact]
        public void ScanFindsTheScannerAndShowsItsData()
        {
            TestHost.Attach(Scanner);
            TestHost.Keep(Scanner, "firmware_version", Encoding.ASCII.GetBytes("4.12"));
            TestHost.Keep(Scanner, "serial_number", Encoding.ASCII.GetBytes("PS4711"));
            // The revision is kept as raw bytes. With { 0, 2, 5 }, PcbRev reads "2.5" below, while
            // ASCII text kept here gives an empty string (see EepromKeysAreReadAsKept).
            TestHost.Keep(Scanner, "pcb_revision", new byte[] { 0, 2, 5 });
            var device = Reconnect();

            Assert.Equal(0x1AC2, device.Vid);
            Assert.Equal(0x000F, device.Pid);
            Assert.Equal("PS4711", device.SerialNo);
            Assert.Equal("PENTA-300", device.ProdId);
            Assert.Equal("2.5", device.PcbRev);
            // The major part 4 of "4.12", written as eight hex digits.
            Assert.Equal("00000004", device.FirmwareMajorHex);
            Assert.Equal("3", device.ApiMajor);
            Assert.Equal("5", device.ApiMinor);
            Assert.True(device.SupportsDisplay && device.SupportsFont && device.SupportsClock && device.SupportsBuzzer);
            // The window fields are read only after UpdateGui has copied the connected device's
            // data into them.
            TestHost.Window.UpdateGui();
            Assert.Equal("0x1AC2", TestHost.Window.CurrentVid);
            Assert.Equal("4.12", TestHost.Window.CurrentFirmware);
        }

        [Fact]
        public void NoScannerAttachedIsNotFound()
        {
            // With no name given, nothing is attached. The controller scan then returns null, and
            // a direct ConnectToDevice reports psaDevice_NotFound.
            TestHost.Attach();
            Assert.Null(TestHost.Connect());
            Assert.Equal(PageScanApi.psaDevice_NotFound, PageScanApi.ConnectToDevice());
        }

        [Fact]
        public void FirmwareUpdateIsKeptAndReportedAfterReconnect()
        {
            Connect("firmware_version", "4.12");
            // A ":FW-Version_" tag line followed by record lines. The device keeps the text byte
            // for byte, and after the reboot it reports the tagged version 4.13.
            string firmware = ":FW-Version_ 4.13\r\n:10000000AABB\r\n:00000001FF\r\n";
            int progress = 0;
            // Each event overwrites progress, so the assert below checks only the last reported
            // value, -1.
            Controller.FirmwareUpdateProgressChanged += (s, e) => progress = e.ProgressValue;
            // SetFirmware must accept the file at once. Its outcome arrives later as the
            // FirmwareUpdateFinished arguments.
            var result = TestHost.RunToFinish(h => Controller.FirmwareUpdateFinished += h, () => Assert.True(Controller.SetFirmware(TempFile(firmware))));

            Assert.True(result.Successful);
            Assert.Equal(-1, progress);
            Assert.Equal(firmware, KeptText("firmware.bin"));
            WaitForDisconnect();
            Assert.Equal("4.13", Reconnect().FirmwareMajor + "." + Controller.Device.FirmwareMinor);
        }

        [Fact]
        public void FirmwareWithoutRecordsFails()
        {
            Connect();
            // The return value of SetFirmware is not asserted here. Only the finished event
            // reports the failure, and no firmware.bin may be kept.
            var result = TestHost.RunToFinish(h => Controller.FirmwareUpdateFinished += h, () => Controller.SetFirmware(TempFile("no records")));
            Assert.False(result.Successful);
            Assert.False(File.Exists(TestHost.Kept(Scanner, "firmware.bin")));
        }

        [Fact]
        public void BootloaderUpdateIsKept()
        {
            Connect();
            // The bootloader is passed as bytes rather than a path and is kept unchanged.
            var result = TestHost.RunToFinish(h => Controller.BootloaderUpdateFinished += h, () => Assert.True(Controller.SetBootloader(new byte[] { (byte)':', 1, 2 })));
            Assert.True(result.Successful);
            Assert.Equal(new byte[] { (byte)':', 1, 2 }, File.ReadAllBytes(TestHost.Kept(Scanner, "bootloader.bin")));
        }

        [Fact]
        public void ConfigurationIsWrittenAndReadBack()
        {
            var device = Connect();
            // Before any update, the device already answers with a configuration that has a
            // DefLoud attribute.
            Assert.Contains("DefLoud", Encoding.ASCII.GetString(device.GetConfig()));
            string config = "<?xml version=\"1.0\"?><PentaConfig><BuzzerExt DefLoud=\"3\" /></PentaConfig>";
            var result = TestHost.RunToFinish(h => Controller.ConfigUpdateFinished += h, () => Assert.True(Controller.SetConfig(TempFile(config))));

            Assert.True(result.Successful);
            Assert.Equal(config, KeptText("config.xml"));
            WaitForDisconnect();
            // The device is dropped after the update, so the configuration is read back on a new
            // connection.
            Assert.Equal(config, Encoding.ASCII.GetString(Reconnect().GetConfig()));
        }

        [Fact]
        public void BuzzerVolumeIsTheDefLoudOfTheConfiguration()
        {
            // Led's DefLoud is not used and BuzzerExt has none, so the volume comes from BuzzerInt
            // DefLoud="3", which maps to High.
            var device = Connect("config.xml", "<PentaConfig><Led DefLoud=\"1\" /><BuzzerExt Duration=\"5\" /><BuzzerInt DefLoud=\"3\" /></PentaConfig>");
            Assert.Equal(BuzzerVolume.High, device.GetBuzzerVolume());

            var result = TestHost.RunToFinish(h => Controller.ConfigUpdateFinished += h, () => device.SetBuzzerVolume(BuzzerVolume.Low));
            Assert.True(result.Successful);
            // Setting Low rewrites only BuzzerInt's DefLoud, to 1. Led and BuzzerExt are kept word
            // for word.
            Assert.Contains("<Led DefLoud=\"1\" /><BuzzerExt Duration=\"5\" /><BuzzerInt DefLoud=\"1\" />", KeptText("config.xml"));
            WaitForDisconnect();
            Assert.Equal(BuzzerVolume.Low, Reconnect().GetBuzzerVolume());
        }

        [Fact]
        public void WithoutBuzzerElementTheVolumeIsNoneAndUnsupported()
        {
            // A plain Buzzer element without DefLoud gives neither a volume nor buzzer support.
            var device = Connect("config.xml", "<PentaConfig><Buzzer Duration=\"5\" /></PentaConfig>");
            Assert.Equal(BuzzerVolume.None, device.GetBuzzerVolume());
            Assert.False(device.SupportsBuzzer);
        }

        [Fact]
        public void DisplayFontAndImageAreStoredShownAndCleared()
        {
            var device = Connect();
            // The font file's content is kept unchanged as font.bin.
            Assert.True(Controller.SetFont(TempFile("FONT")));
            Assert.Equal("FONT", KeptText("font.bin"));

            string png = Path.Combine(TestHost.StateDir, "image.png");
            using (var bitmap = new Bitmap(2, 1))
            {
                bitmap.SetPixel(0, 0, Color.FromArgb(10, 20, 30));
                bitmap.SetPixel(1, 0, Color.FromArgb(40, 50, 60));
                // A 2×1 bitmap with two distinct colours, so both the pixel order and the channel
                // order show in the stored bytes.
                bitmap.Save(png);
            }
            // Page 1 and position 2 name the kept item image_1_2.
            Assert.True(Controller.StoreDisplayImage(png, 1, 2));
            byte[] ppm = File.ReadAllBytes(TestHost.Kept(Scanner, "image_1_2"));
            // The PNG is stored as binary PPM: the header "P6", the width and height "2 1" and the
            // maximum value 255, then the R, G and B bytes of each pixel from left to right.
            Assert.Equal(Encoding.ASCII.GetBytes("P6\n2 1\n255\n").Concat(new byte[] { 10, 20, 30, 40, 50, 60 }).ToArray(), ppm);

            // Selecting an image writes its item name into display_image.
            device.UseDisplayImage(1, 2);
            Assert.Equal("image_1_2", KeptText("display_image"));
            // Clearing removes both the image and the selection, so showing that page and position
            // afterwards returns psaFail.
            device.ClearDisplayImage(1, 2);
            Assert.False(File.Exists(TestHost.Kept(Scanner, "image_1_2")) || File.Exists(TestHost.Kept(Scanner, "display_image")));
            Assert.Equal(PageScanApi.psaFail, PageScanApi.ShowDisplayImage(1, 2));
        }

        [Fact]
        public void WithoutGraphicalDisplayNoImageIsStored()
        {
            // Once this system_flags value is kept, display and font support are off, while a
            // scanner without the item supports both. SetFont then refuses with false.
            var device = Connect("system_flags", "0x0F");
            Assert.False(device.SupportsDisplay || device.SupportsFont);
            Assert.False(Controller.SetFont(TempFile("FONT")));
        }

        [Fact]
        public void DeviceClockIsSetAndRunsOn()
        {
            var device = Connect();
            var time = new DateTime(2030, 1, 2, 3, 4, 5);
            // The clock is kept as "yyyy-MM-dd HH:mm:ss" text.
            device.SetDeviceClock(time);
            Assert.Equal("2030-01-02 03:04:05", KeptText("clock"));
            // The device clock runs on from the set time, so the read value must fall within five
            // seconds after it.
            Assert.InRange(device.GetDeviceClock(), time, time.AddSeconds(5));
        }

        [Fact]
        public void LicenseIsStoredListedShownAndRemoved()
        {
            var device = Connect();
            var guid = Guid.NewGuid();
            // The GUID is written in upper case, and the license is wrapped in a "License" object
            // before SetLicense.
            string license = "{\"Guid\": \"" + guid.ToString().ToUpper() + "\", \"ArticleName\": \"OCR\", \"DeviceSerialNumbers\": [\"PS000001\"]}";
            var result = TestHost.RunToFinish(h => Controller.LicenseSetFinished += h, () => Assert.True(Controller.SetLicense("{\"License\": " + license + "}")));

            Assert.True(result.Successful);
            // The controller lists exactly the one GUID that was stored.
            Assert.Equal(new[] { guid }, Controller.GetLicenseGuids());
            Assert.Equal("OCR", (string)JObject.Parse(Controller.ShowLicense(guid))["ArticleName"]);
            Assert.True(PageScanDevice.License.Exists(guid));
            // Removing through the static License API empties the device's list as well.
            PageScanDevice.License.Remove(guid);
            Assert.Empty(device.GetLicenseGuids());
        }

        [Fact]
        public void LicenseWithoutGuidFails()
        {
            Connect();
            var result = TestHost.RunToFinish(h => Controller.LicenseSetFinished += h, () => Controller.SetLicense("{\"License\": {\"ArticleName\": \"OCR\"}}"));
            Assert.False(result.Successful);
            // ShowLicense returns null for an unknown GUID, whereas License.Retrieve throws (see
            // FailedLicenseCallsThrowPsaException).
            Assert.Null(Controller.ShowLicense(Guid.NewGuid()));
        }

        [Fact]
        public void EepromKeysAreReadAsKept()
        {
            // Kept items come back unchanged through GetKeyValue. The revision here is kept as the
            // text "10", and PcbRev is empty for it.
            var device = Connect("serial_number", "SN-9", "production_id", "P-1", "pcb_revision", "10");
            Assert.Equal("SN-9", Encoding.ASCII.GetString(device.GetKeyValue(EepromKeys.SerialNo)));
            Assert.Equal("P-1", Encoding.ASCII.GetString(device.GetKeyValue(EepromKeys.ProdId)));
            Assert.Equal("", device.PcbRev);
        }

        [Fact]
        public void ScrMaintenanceModeIsSwitched()
        {
            var device = Connect();
            Assert.True(device.SupportsScrMaintenance);
            // True writes "2" to rfid_mode, and false writes "3".
            device.SwitchScrMode(true);
            Assert.Equal("2", KeptText("rfid_mode"));
            device.SwitchScrMode(false);
            Assert.Equal("3", KeptText("rfid_mode"));
        }

        [Fact]
        public void RebootDisconnects()
        {
            var device = Connect();
            // Reboot returns true and leaves both the device object and PageScanApi disconnected.
            Assert.True(device.Reboot());
            Assert.False(device.Connected);
            Assert.False(PageScanApi.IsDeviceConnected());
        }

        [Fact]
        public void FailedLicenseCallsThrowPsaException()
        {
            var device = Connect();
            var missing = Assert.Throws<PsaException>(() => PageScanDevice.License.Retrieve(Guid.NewGuid()));
            // The message is "PageScanApi call failed: " followed by the result name without its
            // "psa" prefix: psaFail gives "Fail".
            Assert.Equal("PageScanApi call failed: Fail", missing.Message);
            device.Reboot();
            // After the reboot, even the Guids getter throws, here with Device_NotConnected.
            var notConnected = Assert.Throws<PsaException>(() => PageScanDevice.License.Guids);
            Assert.Equal("PageScanApi call failed: Device_NotConnected", notConnected.Message);
        }

        [Fact]
        public void StandInMessagesReachLog4net()
        {
            var memory = new MemoryAppender();
            // The log4net repository of the adapter's assembly. A MemoryAppender on its root
            // catches what the adapter logs.
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(PageScanApiLogAdapter).Assembly);
            bool configured = hierarchy.Configured;
            hierarchy.Root.AddAppender(memory);
            // A repository that is not marked configured counts as disabled in log4net, and the
            // events would be dropped.
            hierarchy.Configured = true;
            try
            {
                Connect();
            }
            finally
            {
                // The appender is removed and the flag restored even when Connect fails, so other
                // tests log as before.
                hierarchy.Root.RemoveAppender(memory);
                hierarchy.Configured = configured;
            }
            // The event must come from the adapter's own logger, named by its full type name, with
            // the exact ConnectToDevice text.
            Assert.Contains(memory.GetEvents(), e => e.LoggerName == typeof(PageScanApiLogAdapter).FullName
                                                     && e.RenderedMessage == "PageScanApi ConnectToDevice: Connected to page scanner PAGESCAN");
        }
    }
}
