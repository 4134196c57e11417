/*
 * Drives IconDevice through TestHost. Attached entries and kept values set what the device
 * reports, and Connect goes through MainController. The tests then check properties, EEPROM keys,
 * firmware, bootloader, license and reboot behaviour. Kept files work both ways: values written
 * before Connect are reported by the device, and files such as firmware.bin or license_<guid> show
 * what an operation stored. Update operations report through events, so a test subscribes, runs
 * through TestHost.RunToFinish and then waits for MainController to drop the device. Tests that
 * stay connected call Disconnect in a finally block, so a failed assertion does not leave the
 * device connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Calrefen.Scan;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>IconDevice on the Calrefen.Scan stand-in (STUB_DEVICES entry "ICON").</summary>
    public class IconDeviceTests
    {
        private const string Icon = "ICON";

        /// <summary>
        /// Attaches only the ICON entry, so the connected device is an IconDevice. Each caller
        /// either disconnects it or waits for the drop that follows an update.
        /// </summary>
        private static CalrefenDevice ConnectIcon()
        {
            TestHost.Attach(Icon);
            return TestHost.Connect();
        }

        /// <summary>Waits until MainController has dropped the device, as it does after an update.</summary>
        private static void WaitForDisconnect(MainController controller)
        {
            // Polls at most 200 times with 50 ms pauses, about 10 seconds, so a device that never
            // drops fails the assertion below instead of hanging the test.
            for (int i = 0; i < 200 && controller.Device != null; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Null(controller.Device);
        }

        /// <summary>
        /// Builds the license JSON by plain concatenation with nothing escaped, so the article and
        /// serial must not contain quotes or backslashes. DeviceSerialNumbers holds just the one
        /// given serial.
        /// </summary>
        private static string License(Guid guid, string article, string serial)
        {
            return "{\"License\": {\"Guid\": \"" + guid + "\", \"ArticleName\": \"" + article +
                   "\", \"DeviceSerialNumbers\": [\"" + serial + "\"]}}";
        }

        [Fact]
        public void ScanFindsTheIconDeviceAndShowsItsPropertiesAndEeprom()
        {
            TestHost.Attach(Icon);
            // These values are written before Connect so that the connected device reports them.
            TestHost.Keep(Icon, "firmware_version", "2.14");
            TestHost.Keep(Icon, "firmware_compile_date", "Mar  5 2025");
            TestHost.Keep(Icon, "firmware_compile_time", "08:15:00");
            TestHost.Keep(Icon, "serial_number", "IC4711");
            TestHost.Keep(Icon, "production_id", "P-77");
            TestHost.Keep(Icon, "pcb_revision", "1.4");

            CalrefenDevice device = TestHost.Connect();
            try
            {
                Assert.IsType<IconDevice>(device);
                Assert.True(device.Connected);
                Assert.Equal(6850, device.Vid);
                Assert.Equal(512, device.Pid);
                Assert.Equal("IC4711", device.SerialNo);
                Assert.Equal("P-77", device.ProdId);
                Assert.Equal("1.4", device.PcbRev);
                // The kept version 2.14 is split at the dot into major 2 and minor 14.
                Assert.Equal("2", device.FirmwareMajor);
                Assert.Equal("14", device.FirmwareMinor);
                // The double space in the kept date is collapsed to one, and the time follows
                // after a single space.
                Assert.Equal("Mar 5 2025 08:15:00", device.FirmwareCompileDateTime);
                Assert.Equal("CalrefenScanApi", device.Api);
                Assert.Equal("1", device.ApiMajor);
                // InitDevice writes the device settings once it is connected.
                Assert.Equal("0", File.ReadAllText(TestHost.Kept(Icon, "Settings.NoInitTimeout")));
                Assert.Equal("0", File.ReadAllText(TestHost.Kept(Icon, "Settings.Stream.Enabled")));
            }
            finally
            {
                // Disconnect clears Controller.Device, which the check after this block depends
                // on.
                TestHost.Controller.Disconnect();
            }
            Assert.Null(TestHost.Controller.Device);
        }

        [Fact]
        public void EepromKeysAreReadFromTheDevice()
        {
            TestHost.Attach(Icon);
            TestHost.Keep(Icon, "serial_number", "IC0815");
            TestHost.Keep(Icon, "pcb_revision", "2.3");
            CalrefenDevice device = TestHost.Connect();
            try
            {
                Assert.True(device.SupportsEeprom);
                // The serial number comes back as ASCII bytes.
                Assert.Equal("IC0815", Encoding.ASCII.GetString(device.GetKeyValue(EepromKeys.SerialNo)));
                // A PCB revision kept as 2.3 comes back as the three bytes 0, 2, 3, not as text.
                Assert.Equal(new byte[] { 0, 2, 3 }, device.GetKeyValue(EepromKeys.PcbRev));
                // A key number with no member in EepromKeys yields an empty array rather than an
                // exception.
                Assert.Empty(device.GetKeyValue((EepromKeys)7));
            }
            finally
            {
                TestHost.Controller.Disconnect();
            }
        }

        [Fact]
        public void FirmwareUpdateReportsProgressFinishesAndTheDeviceComesBackWithTheNewVersion()
        {
            MainController controller = TestHost.Controller;
            Assert.True(ConnectIcon().SupportsFirmware);
            // Three blocks of 4 KB: three device steps after the 0 % that SetFirmware raises itself.
            string file = Path.Combine(TestHost.StateDir, "icon.ldr");
            // 18 header bytes plus 9000 zero bytes make 9018 bytes, which need three 4096-byte
            // blocks. Progress then goes 1/3, 2/3 and 3/3, which integer percent turns into 33, 66
            // and 100.
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes(":FW-Version_ 3.2\r\n").Concat(new byte[9000]).ToArray());
            var progress = new List<int>();
            // The handler is removed in the finally block so it does not stay attached to the
            // shared controller after this test.
            EventHandler<UpdateProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.ProgressValue);
            controller.FirmwareUpdateProgressChanged += onProgress;
            UpdateFinishedEventArgs finished;
            try
            {
                finished = TestHost.RunToFinish(h => controller.FirmwareUpdateFinished += h,
                                                () => Assert.True(controller.SetFirmware(file)));
            }
            finally
            {
                controller.FirmwareUpdateProgressChanged -= onProgress;
            }
            Assert.True(finished.Successful);
            Assert.Equal(new[] { 0, 33, 66, 100 }, progress);
            // The device stores the whole file byte for byte, header line included.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(TestHost.Kept(Icon, "firmware.bin")));
            // After an update MainController drops the device, so it must be gone before
            // reconnecting. The reconnected device then reports the version from the header line
            // of the written file.
            WaitForDisconnect(controller);

            CalrefenDevice device = TestHost.Connect();
            try
            {
                Assert.Equal("3.2", device.FirmwareMajor + "." + device.FirmwareMinor);
            }
            finally
            {
                controller.Disconnect();
            }
        }

        [Fact]
        public void AnEmptyFirmwareFailsAndKeepsTheOldOne()
        {
            MainController controller = TestHost.Controller;
            ConnectIcon();
            // The return value of SetFirmware is not checked here; only the result carried by the
            // finished event counts.
            UpdateFinishedEventArgs finished = TestHost.RunToFinish(h => controller.FirmwareUpdateFinished += h,
                                                                    () => controller.SetFirmware(new byte[0]));
            Assert.False(finished.Successful);
            // A failed update writes no firmware.bin, so the previous firmware stays in place.
            Assert.False(File.Exists(TestHost.Kept(Icon, "firmware.bin")));
            // Even a failed update ends with the device dropped.
            WaitForDisconnect(controller);
        }

        [Fact]
        public void BootloaderUpdateIsRefusedSinceIconDeviceDoesNotImplementIt()
        {
            // IconDevice's SetBootloader throws NotSupportedException: the window does not offer it.
            MainController controller = TestHost.Controller;
            ConnectIcon();
            try
            {
                // For this device the firmware menu entry stays enabled while the bootloader entry
                // is disabled.
                Assert.True(TestHost.Window.tsmiFirmware.Enabled);
                Assert.False(TestHost.Window.tsmiBootloader.Enabled);
                // Calling SetBootloader on the controller directly returns false instead of
                // letting the exception through, and no firmware file is written.
                Assert.False(controller.SetBootloader(new byte[] { 1, 2, 3 }));
                Assert.False(File.Exists(TestHost.Kept(Icon, "firmware.bin")));
            }
            finally
            {
                controller.Disconnect();
            }
        }

        [Fact]
        public void LicenseIsStoredListedAndShown()
        {
            MainController controller = TestHost.Controller;
            ConnectIcon();
            try
            {
                // A fresh GUID keeps this license apart from any other that might be stored.
                Guid guid = Guid.NewGuid();
                UpdateFinishedEventArgs finished = TestHost.RunToFinish(h => controller.LicenseSetFinished += h,
                                                                        () => Assert.True(controller.SetLicense(License(guid, "OCR", "ICON0001"))));
                Assert.True(finished.Successful);
                // Only the GUID just stored is listed, so the connected device starts with no
                // licenses.
                Assert.Equal(new[] { guid }, controller.GetLicenseGuids());
                string shown = controller.ShowLicense(guid);
                Assert.Contains("\"ArticleName\": \"OCR\"", shown);
                // The shown text is exactly the content of the stored license file.
                Assert.Equal(shown, File.ReadAllText(TestHost.Kept(Icon, "license_" + guid)));
                // An unknown GUID yields null rather than an exception.
                Assert.Null(controller.ShowLicense(Guid.NewGuid()));
            }
            finally
            {
                controller.Disconnect();
            }
        }

        [Fact]
        public void ALicenseWithoutEnvelopeIsNotStored()
        {
            MainController controller = TestHost.Controller;
            ConnectIcon();
            try
            {
                UpdateFinishedEventArgs finished = TestHost.RunToFinish(h => controller.LicenseSetFinished += h,
                                                                        () => controller.SetLicense("{\"Guid\": \"" + Guid.NewGuid() + "\"}"));
                Assert.False(finished.Successful);
                Assert.Empty(controller.GetLicenseGuids());
            }
            finally
            {
                controller.Disconnect();
            }
        }

        [Fact]
        public void RebootDropsTheDeviceAndItComesBackConnected()
        {
            CalrefenDevice device = ConnectIcon();
            // Reads the private static _device field by reflection to reach the DevDevice behind
            // the connected IconDevice and watch its state changes directly.
            var device_ = (DevDevice)typeof(IconDevice).GetField("_device", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var states = new List<CommState>();
            var back = new ManualResetEvent(false);
            // The list is locked because the callback fills it while the test reads it. Reaching
            // Connected sets the event the test waits on.
            Action<CommState> onState = s => { lock (states) states.Add(s); if (s == CommState.Connected) back.Set(); };
            device_.OnStateChanged += onState;
            try
            {
                Assert.True(device.SupportsReboot);
                Assert.True(device.Reboot());
                // NoInitTimeout is 0 since the connection, so the device is back after its reboot time.
                Assert.True(back.WaitOne(10000), "the device did not come back");
                // A reboot passes through Disconnected, Plugged and Connected in exactly that
                // order, with no repeats.
                Assert.Equal(new[] { CommState.Disconnected, CommState.Plugged, CommState.Connected }, states.ToArray());
                // With no serial_number kept the device reports ICON0001. Reading it after the
                // reboot shows the same device object works again.
                Assert.Equal("ICON0001", Encoding.ASCII.GetString(device.GetKeyValue(EepromKeys.SerialNo)));
            }
            finally
            {
                // The handler is removed first so the static DevDevice keeps no reference to this
                // test's list.
                device_.OnStateChanged -= onState;
                TestHost.Controller.Disconnect();
            }
            Assert.Null(TestHost.Controller.Device);
        }

        [Fact]
        public void ABlockedDeviceIsNotConnected()
        {
            TestHost.Attach(Icon);
            // The mere presence of a blocked entry makes Connect return no device.
            TestHost.Keep(Icon, "blocked", "");
            Assert.Null(TestHost.Connect());
        }

        [Fact]
        public void IconProgressGivesPercentOfTheStepsAndEndsOnAnyResultButRunning()
        {
            TestHost.Attach();
            // The device is built directly, not through the controller, with nothing attached, and
            // it is disposed at the end.
            var device = new IconDevice();
            try
            {
                var progress = new List<int>();
                var results = new List<bool>();
                device.FirmwareUpdateProgressChanged += (s, e) => progress.Add(e.ProgressValue);
                device.FirmwareUpdateFinished += (s, e) => results.Add(e.Successful);
                // IconProgress is invoked by reflection to feed chosen step, step-count and result
                // values.
                MethodInfo iconProgress = typeof(IconDevice).GetMethod("IconProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                Action<int, int, Result> report = (step, steps, result) => iconProgress.Invoke(device, new object[] { step, steps, result });

                // With nothing attached the update is not started, but it is the operation the callbacks belong to.
                device.SetFirmware(new byte[] { 1 });
                // 3 of 12 steps gives 25 %.
                report(3, 12, Result.Running);
                // Failed still reports 2 of 3 as 66 %, then ends the operation with an
                // unsuccessful result.
                report(2, 3, Result.Failed);
                // Ended: later callbacks raise nothing until the next SetFirmware.
                report(1, 2, Result.Running);
                report(2, 2, Result.Success);
                // The expected values are 0 from SetFirmware, then 25 and 66. The two callbacks
                // after the failure add nothing.
                Assert.Equal(new[] { 0, 25, 66 }, progress);
                Assert.Equal(new[] { false }, results);

                device.SetFirmware(new byte[] { 1 });
                // A new SetFirmware raises 0 again and re-arms the callbacks. Success at 12 of 12
                // then gives 100 and a successful finish.
                report(12, 12, Result.Success);
                Assert.Equal(new[] { 0, 25, 66, 0, 100 }, progress);
                Assert.Equal(new[] { false, true }, results);
            }
            finally
            {
                device.Dispose();
            }
        }
    }
}
