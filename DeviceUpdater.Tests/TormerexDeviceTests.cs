/*
 * Exercises five device kinds end to end: each test attaches a device path, sometimes keeps values
 * in the device's state, connects through the main controller and asserts what the device, the
 * controller and the main window report. Rebooting updates go through Update, which finds the
 * progress and finish events of MainController by name, collects the progress values and waits
 * until the controller drops the rebooted device. SetLicense waits the same way on the license
 * finish event. What an operation leaves on the device is read back from the files named by
 * TestHost.Kept, so each test checks both the call's result and the bytes written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// The TORMEREX devices (Penta4XDevice, QueueBusterDevice, CompositeDeviceBgr04,
    /// DDevApiSwipeReaderDevice, Id1Device) through Calrefen.TORMEREX with the DDevApi stand-in.
    /// </summary>
    public class TormerexDeviceTests
    {
        /// <summary>
        /// Each path ends in the serial number after its last backslash and carries the PID in hex
        /// after "PID_"; the scan test reads both out of it.
        /// </summary>
        private const string Penta = @"PENTA\VID_1ACA&PID_0205\SN0001";
        private const string QueueBuster = @"BGR\VID_1ACA&PID_0201\QB01";
        private const string Bgr04 = @"BGR\VID_1ACA&PID_0204\C0401";
        private const string SwipeReader = @"SR\VID_1ACA&PID_0202\SR01";
        private const string Id1 = @"ID1\VID_1ACA&PID_0203\ID01";

        /// <summary>
        /// A license document: a License part holding the GUID, the article name and the allowed
        /// serial numbers, followed by a Signature. Its only serial number matches the Penta path,
        /// so the Penta accepts it, and it is refused once the number is replaced.
        /// </summary>
        private const string License =
            "{\"License\": {\"Guid\": \"6F9619FF-8B86-D011-B42D-00C04FC964FF\", \"ArticleName\": \"OCR Module\", " +
            "\"DeviceSerialNumbers\": [\"SN0001\"]}, \"Signature\": \"c2lnbmVk\"}";

        /// <summary>
        /// Each row gives a path, the type the scan must choose for it, the PID in that path and
        /// the barcode engine name the device must report; the swipe reader and the Id1 reader
        /// report an empty name.
        /// </summary>
        [Theory]
        [InlineData(Penta, CalrefenDeviceTypes.Penta4XDevice, 0x0205, "HONEYWELL N6700")]
        [InlineData(QueueBuster, CalrefenDeviceTypes.QueueBusterDevice, 0x0201, "CALREFEN CR2D")]
        [InlineData(Bgr04, CalrefenDeviceTypes.CompositeDeviceBgr04, 0x0204, "CALREFEN CR2D")]
        [InlineData(SwipeReader, CalrefenDeviceTypes.DDevApiSwipeReaderDevice, 0x0202, "")]
        [InlineData(Id1, CalrefenDeviceTypes.Id1Scanner, 0x0203, "")]
        public void TheScanFindsTheDeviceAndShowsItsData(string path, CalrefenDeviceTypes type, int pid, string engine)
        {
            TestHost.Attach(path);
            // These kept values are what the connected device must report back below.
            TestHost.Keep(path, "firmware_version", "7.2A");
            TestHost.Keep(path, "firmware_compile_date", "Feb 02 2026");
            TestHost.Keep(path, "production_id", "P-42");
            // The PCB revision is kept as raw bytes; with 9, 3, 1 the device must report "3.1",
            // built from the second and third byte.
            File.WriteAllBytes(TestHost.Kept(path, "pcb_revision"), new byte[] { 9, 3, 1 });

            CalrefenDevice device = TestHost.Connect();

            Assert.Equal(type, device.DeviceType);
            Assert.Equal(pid, device.Pid);
            // The serial number is the path's last segment, e.g. "SN0001" for the Penta path.
            Assert.Equal(path.Substring(path.LastIndexOf('\\') + 1), device.SerialNo);
            Assert.Equal("P-42", device.ProdId);
            Assert.Equal("3.1", device.PcbRev);
            // The reported compile date carries a time of day that the test never kept.
            Assert.Equal("Feb 02 2026 09:41:27", device.FirmwareCompileDateTime);
            // The hex form writes major and minor as eight hex digits each: "7.2A" gives 7 and
            // 0x2A, shown as 00000007.0000002A.
            Assert.Equal("00000007.0000002A", TestHost.Window.CurrentFirmwareHex);
            Assert.Equal(engine, device.BarcodeFirmwareEngine);
            Assert.Equal("CalrefenDeviceApi", device.Api);
            Assert.Equal("7.2A", TestHost.Window.CurrentFirmware);
            // The window shows the PID as "0x" followed by four upper-case hex digits, e.g. 0x0205
            // for the Penta path.
            Assert.Equal("0x" + pid.ToString("X4"), TestHost.Window.CurrentPid);
        }

        [Fact]
        public void FirmwareUpdateKeepsTheFirmwareAndTheDeviceComesBackWithItsVersion()
        {
            TestHost.Attach(QueueBuster);
            TestHost.Connect();
            // The ":FW-Version_" header line carries the version; the part after the dot, 18, is
            // what the reconnected device must report as its minor.
            string file = TestHost.WriteFile("fw.ldr", ":FW-Version_ 3.18\r\nfirmware");

            // Update returns only after the rebooted device is dropped, so the Connect below sees
            // the new version.
            List<int> progress = Update("Firmware", () => TestHost.Controller.SetFirmware(file));

            // Progress must start at 0 and end at 100.
            Assert.Equal(0, progress[0]);
            Assert.Equal(100, progress[progress.Count - 1]);
            // The device keeps the whole file, header line included.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(TestHost.Kept(QueueBuster, "firmware.bin")));
            Assert.Equal("18", TestHost.Connect().FirmwareMinor);
        }

        [Fact]
        public void PentaFirmwareGoesAsStreamAndTheDeviceIsReset()
        {
            TestHost.Attach(Penta);
            // The Penta takes no firmware file, so it can only be updated through a stream; the
            // filler makes the file larger than its header.
            Assert.False(TestHost.Connect().SupportsFirmware);
            string file = TestHost.WriteFile("penta.fw", ":FW-Version_ 11110101.36\r\n" + new string('x', 3000));

            // The stream stays open for the whole update, because Update waits for the finish
            // event before the using block disposes it.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                List<int> progress = Update("Firmware", () => TestHost.Controller.SetFirmwareStream(stream));
                Assert.Equal(100, progress[progress.Count - 1]);
            }

            // The stream path keeps the same bytes as the file path, header included.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(TestHost.Kept(Penta, "firmware.bin")));
            Assert.Equal("36", TestHost.Connect().FirmwareMinor);
        }

        [Fact]
        public void ConfigurationIsSetAndReadBack()
        {
            TestHost.Attach(Bgr04);
            // Before any update, the device's configuration already names the serial number C0401
            // taken from the path.
            Assert.Contains("SerialNumber=\"C0401\"", Encoding.UTF8.GetString(TestHost.Connect().GetConfig()));
            string file = TestHost.WriteFile("config.xml", "<Configuration Beep=\"2\" />");

            Update("Config", () => TestHost.Controller.SetConfig(file));

            // After the update, GetConfig returns the sent file byte for byte.
            Assert.Equal(File.ReadAllBytes(file), TestHost.Connect().GetConfig());
        }

        [Fact]
        public void BootloaderUpdateKeepsTheBootloader()
        {
            TestHost.Attach(Id1);
            TestHost.Connect();
            string file = TestHost.WriteFile("boot.bin", "bootloader 2");

            // The bootloader goes to the controller as bytes read from the file, not as a path.
            Update("Bootloader", () => TestHost.Controller.SetBootloader(File.ReadAllBytes(file)));

            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(TestHost.Kept(Id1, "bootloader.bin")));
        }

        [Fact]
        public void BarcodeFirmwareUpdateOnPenta()
        {
            TestHost.Attach(Penta);
            CalrefenDevice device = TestHost.Connect();
            // The Penta reports "smoc" as its barcode firmware extension, the extension the
            // window's file dialog filters on.
            Assert.Equal("smoc", device.BarcodeFirmwareFileExtension);
            // The header here ends in a bare "\n".
            string file = TestHost.WriteFile("engine.smoc", ":FW-Version_ 1.5\nengine");

            Update("Firmware", () => TestHost.Controller.SetBarcodeFirmware(file));

            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(TestHost.Kept(Penta, "barcode_firmware.bin")));
            // The engine version is the header's full "1.5", not split into major and minor.
            Assert.Equal("1.5", TestHost.Connect().BarcodeFirmwareVersion);
        }

        [Fact]
        public void DisplayImageIsStoredShownAndCleared()
        {
            TestHost.Attach(QueueBuster);
            CalrefenDevice device = TestHost.Connect();
            string image = Path.Combine(TestHost.StateDir, "logo.png");
            using (var bitmap = new Bitmap(2, 3))
            {
                bitmap.SetPixel(0, 0, Color.FromArgb(10, 20, 30));
                bitmap.SetPixel(1, 2, Color.FromArgb(40, 50, 60));
                bitmap.Save(image);
            }

            // The controller takes the image file, page 2 and position 5, and keeps the pixels
            // under "image_2_5".
            Assert.True(TestHost.Controller.StoreDisplayImage(image, 2, 5));
            byte[] kept = File.ReadAllBytes(TestHost.Kept(QueueBuster, "image_2_5"));
            // The 2 by 3 bitmap has 6 pixels of 3 bytes each, giving 18 bytes in red, green, blue
            // order.
            Assert.Equal(18, kept.Length);
            Assert.Equal(new byte[] { 10, 20, 30 }, new[] { kept[0], kept[1], kept[2] });
            // Pixels are stored row by row: pixel (1, 2) starts at (2 * 2 + 1) * 3 = 15, which
            // makes it the last three bytes.
            Assert.Equal(new byte[] { 40, 50, 60 }, new[] { kept[15], kept[16], kept[17] });

            device.UseDisplayImage(2, 5);
            // Showing an image writes its name into "display_shown".
            Assert.Equal("image_2_5", File.ReadAllText(TestHost.Kept(QueueBuster, "display_shown")));

            device.ClearDisplayImage(2, 5);
            Assert.False(File.Exists(TestHost.Kept(QueueBuster, "image_2_5")));
            // A cleared image cannot be shown any more.
            File.Delete(TestHost.Kept(QueueBuster, "display_shown"));
            device.UseDisplayImage(2, 5);
            // The marker was deleted just before, so its absence proves that the second show did
            // nothing.
            Assert.False(File.Exists(TestHost.Kept(QueueBuster, "display_shown")));
        }

        [Fact]
        public void PageAndPositionArePackedIntoOneAddress()
        {
            TestHost.Attach(Bgr04);
            CalrefenDevice device = TestHost.Connect();
            using (var bitmap = new Bitmap(1, 1))
            {
                // Position 300 does not fit its byte and spills into page 1: (0 << 8) + 300 = 0x12C.
                Assert.True(device.StoreDisplayImage(bitmap, 0, 300));
            }

            // 0x12C splits into high byte 1 as the page and low byte 0x2C = 44 as the position, so
            // the image is kept under "image_1_44" and is shown by that address.
            Assert.True(File.Exists(TestHost.Kept(Bgr04, "image_1_44")));
            device.UseDisplayImage(1, 44);
            Assert.Equal("image_1_44", File.ReadAllText(TestHost.Kept(Bgr04, "display_shown")));
        }

        [Fact]
        public void LicenseIsStoredListedAndShown()
        {
            TestHost.Attach(Penta);
            TestHost.Connect();
            MainController controller = TestHost.Controller;

            // SetLicense asserts that the controller started the run, and returns the arguments of
            // LicenseSetFinished.
            Assert.True(SetLicense(License).Successful);

            Guid guid = new Guid("6F9619FF-8B86-D011-B42D-00C04FC964FF");
            // The license's GUID is the only one listed.
            Assert.Equal(new[] { guid }, controller.GetLicenseGuids());
            string shown = controller.ShowLicense(guid);
            // ShowLicense gives the text starting at the inner License object, which begins with
            // its GUID.
            Assert.StartsWith("{\"Guid\"", shown);
            Assert.Contains("\"ArticleName\": \"OCR Module\"", shown);
            // The device keeps each license in a file named after its GUID in lower case.
            Assert.True(File.Exists(TestHost.Kept(Penta, "license_6f9619ff-8b86-d011-b42d-00c04fc964ff")));
            // An unknown GUID gives null.
            Assert.Null(controller.ShowLicense(Guid.NewGuid()));
        }

        [Fact]
        public void ARefusedLicenseFinishesUnsuccessfully()
        {
            TestHost.Attach(Penta);
            TestHost.Connect();

            // A bare object with a GUID, but no License part and no Signature, is refused: the run
            // finishes unsuccessfully and no GUID is listed.
            Assert.False(SetLicense("{\"Guid\": \"6F9619FF-8B86-D011-B42D-00C04FC964FF\"}").Successful);
            Assert.Empty(TestHost.Controller.GetLicenseGuids());
        }

        [Fact]
        public void ALicenseForAnotherSerialNumberIsRefused()
        {
            TestHost.Attach(Penta);
            TestHost.Connect();

            // The only allowed serial number becomes SN0002 while the device is SN0001, so the
            // license is refused and no license file is kept.
            Assert.False(SetLicense(License.Replace("SN0001", "SN0002")).Successful);
            Assert.False(File.Exists(TestHost.Kept(Penta, "license_6f9619ff-8b86-d011-b42d-00c04fc964ff")));
        }

        [Fact]
        public void SwitchScrModeSetsTheRfidOperatingMode()
        {
            TestHost.Attach(Penta);
            CalrefenDevice device = TestHost.Connect();

            // Maintenance on sets RFID operating mode 2; off sets mode 3.
            device.SwitchScrMode(true);
            Assert.Equal("2", File.ReadAllText(TestHost.Kept(Penta, "rfid_operating_mode")));
            device.SwitchScrMode(false);
            Assert.Equal("3", File.ReadAllText(TestHost.Kept(Penta, "rfid_operating_mode")));
        }

        [Fact]
        public void RebootDropsTheConnectionUntilTheDeviceIsConnectedAgain()
        {
            TestHost.Attach(SwipeReader);
            CalrefenDevice device = TestHost.Connect();

            // Reboot succeeds once; after that the device object answers nothing: GetConfig gives
            // null and a second Reboot fails.
            Assert.True(device.Reboot());
            Assert.Null(device.GetConfig());
            Assert.False(device.Reboot());

            // Only a disconnect followed by a new connect gives a working device again.
            TestHost.Controller.Disconnect();
            Assert.NotNull(TestHost.Connect().GetConfig());
        }

        /// <summary>
        /// The PID is read as hex after "PID_" in any letter case, "pid_0213" included; a path
        /// without that part gets 0x0203, the same PID as the Id1 path.
        /// </summary>
        [Theory]
        [InlineData(@"PENTA\VID_1ACA&PID_02A5\P1", 0x02A5)]
        [InlineData(@"ID1\VID_1ACA&pid_0213\P2", 0x0213)]
        [InlineData(@"ID1\P3", 0x0203)]
        public void PidIsTakenFromTheDevicePath(string path, int pid)
        {
            TestHost.Attach(path);

            Assert.Equal(pid, TestHost.Connect().Pid);
        }

        /// <summary>
        /// The rows step across the version limits: minor 2E allows no stream update, 2F and 34
        /// allow it, and 35 also allows the barcode firmware update. Major 3 with minor 35 allows
        /// the stream update but not the barcode one.
        /// </summary>
        [Theory]
        [InlineData("11110101.2E", false, false)]
        [InlineData("11110101.2F", true, false)]
        [InlineData("11110101.34", true, false)]
        [InlineData("11110101.35", true, true)]
        [InlineData("3.35", true, false)]
        public void PentaStreamAndBarcodeFirmwareRulesFollowTheFirmwareVersion(string firmware, bool stream, bool barcode)
        {
            TestHost.Attach(Penta);
            TestHost.Keep(Penta, "firmware_version", firmware);

            CalrefenDevice device = TestHost.Connect();

            Assert.Equal(stream, device.SupportsFirmwareStreamUpdate);
            Assert.Equal(barcode, device.SupportsBarcodeFirmwareUpdate);
        }


        /// <summary>
        /// Starts a license run with the given text and asserts that SetLicense accepted it.
        /// Returns the arguments of LicenseSetFinished once that event has fired.
        /// </summary>
        private static UpdateFinishedEventArgs SetLicense(string license)
        {
            MainController controller = TestHost.Controller;
            return TestHost.RunToFinish(h => controller.LicenseSetFinished += h, () => Assert.True(controller.SetLicense(license)));
        }

        /// <summary>
        /// Runs a rebooting update (kind: Firmware, Config, Bootloader) through the controller, checks that
        /// it succeeded and waits until the controller has disconnected the rebooted device; gives the progress.
        /// </summary>
        private static List<int> Update(string kind, Func<bool> start)
        {
            MainController controller = TestHost.Controller;
            var progress = new List<int>();
            EventHandler<UpdateProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.ProgressValue);
            // The event names are built from kind, e.g. "Config" gives ConfigUpdateProgressChanged
            // and ConfigUpdateFinished; a kind without such events leaves null here and fails at
            // AddEventHandler.
            EventInfo progressEvent = typeof(MainController).GetEvent(kind + "UpdateProgressChanged");
            EventInfo finishEvent = typeof(MainController).GetEvent(kind + "UpdateFinished");
            progressEvent.AddEventHandler(controller, onProgress);
            try
            {
                // start() must return true, meaning the controller accepted the run, and the
                // finish must then report success.
                Assert.True(TestHost.RunToFinish(h => finishEvent.AddEventHandler(controller, h), () => Assert.True(start())).Successful);
            }
            finally
            {
                // The handler is removed even when an assertion fails, so the shared controller
                // cannot feed later tests' lists.
                progressEvent.RemoveEventHandler(controller, onProgress);
            }
            // The controller drops the rebooted device after the finish event; polling every 100
            // ms up to 100 times waits about 10 seconds at most.
            for (int i = 0; i < 100 && controller.Device != null; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Null(controller.Device);
            return progress;
        }
    }
}
