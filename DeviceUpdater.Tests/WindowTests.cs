/*
 * Drives the main window against a connected device. It checks that UpdateGui enables each Device
 * menu item only for what the device supports. It also checks that the window's operation methods,
 * run on the UI thread through OnWindow, reach the device and leave their results in the kept
 * files, the window's controls and the connection state.
 */
using System;
using System.Drawing;
using System.IO;
using DeviceUpdater.Model.Device;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// The main window's device operations, run on its UI thread as its menu items run them.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Invoke runs the action on the window's UI thread and waits for it, so the asserts after
        /// it see its effects.
        /// </summary>
        private static void OnWindow(Action action)
        {
            TestHost.Window.Invoke(action);
        }

        [Fact]
        public void OperationsAreEnabledOnlyWhereTheConnectedDeviceSupportsThem()
        {
            Main window = TestHost.Window;
            TestHost.Attach(@"PENTA\VID_1ACA&PID_0205\SN0001");
            TestHost.Connect();
            Assert.True(window.tsmiDevice.Enabled);
            // The Penta takes firmware only as a stream, and that alone enables the firmware item.
            Assert.True(window.tsmiFirmware.Enabled, "stream firmware update");
            Assert.True(window.tsmiLicenseSet.Enabled && window.tsmiLicenseShow.Enabled && window.tsmiBootloader.Enabled);
            Assert.False(window.tsmiConfigUpdate.Enabled || window.tsmiFont.Enabled || window.tsmiImageStore.Enabled
                         || window.tsmiBuzzerGet.Enabled || window.tsmiClockGet.Enabled);

            TestHost.Attach("PAGESCAN");
            // Until the new device is connected, every item stays disabled.
            Assert.False(window.tsmiDevice.Enabled || window.tsmiFirmware.Enabled || window.tsmiLicenseSet.Enabled);
            TestHost.Connect();
            Assert.True(window.tsmiConfigSave.Enabled && window.tsmiFont.Enabled && window.tsmiImageUse.Enabled
                        && window.tsmiBuzzerSet.Enabled && window.tsmiClockSet.Enabled && window.tsmiReboot.Enabled);
            Assert.False(window.tsmiBarcodeFirmware.Enabled || window.tsmiRfidConfig.Enabled);
        }

        [Fact]
        public void WindowOperationsReachTheDevice()
        {
            Main window = TestHost.Window;
            TestHost.Attach("PAGESCAN");
            CalrefenDevice device = TestHost.Connect();
            string saved = Path.Combine(TestHost.StateDir, "saved.xml");
            string image = Path.Combine(TestHost.StateDir, "logo.bmp");
            new Bitmap(4, 2).Save(image);

            OnWindow(() =>
            {
                window.SaveConfig(saved);
                // StoreDisplayImage reads page and position from these controls when it runs, so
                // they are set first on the same thread.
                window.nudPage.Value = 2;
                window.nudPos.Value = 5;
                window.StoreDisplayImage(image);
                window.ReadBuzzerVolume();
            });
            // SaveConfig must write the device's configuration byte for byte.
            Assert.Equal(device.GetConfig(), File.ReadAllBytes(saved));
            Assert.True(File.Exists(TestHost.Kept("PAGESCAN", "image_2_5")));
            // Reading the volume selects the read value in the volume box.
            Assert.Equal(BuzzerVolume.Medium, window.cbBuzzerVolume.SelectedItem);

            // A successful reboot also disconnects, so the controller holds no device and the
            // connection item reads Connect again.
            OnWindow(window.Reboot);
            Assert.Null(TestHost.Controller.Device);
            Assert.Equal("Connect", window.tsmiConnection.Text);
        }
    }
}
