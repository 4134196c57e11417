/*
 * Covers program start and package handling in the controller. One test runs the real Main on an
 * STA thread, waits for the scan that start triggers, then closes the main window and checks the
 * exit code. Others call controller members directly: initialization with a package path, the
 * firmware version comparison, XML deserialization of a package, and the mapping of package entry
 * paths into the extraction folder. Private members are reached through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Calrefen.TORMEREX;
using DeviceUpdater.Controller;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// Main's end terminates TORMEREXLib, which the shared controller also uses, so the first test
    /// initializes the library again.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartWithoutArgumentScansAndEndsWhenTheWindowCloses()
        {
            // Nothing is attached, so the start scan finds no device.
            TestHost.Attach();
            var scanned = new ManualResetEvent(false);
            DeviceConnectionEventArgs result = null;
            // result is set before the event is signalled, so it is filled in once WaitOne returns
            // true.
            EventHandler<DeviceConnectionEventArgs> onChange = (s, e) => { result = e; scanned.Set(); };
            MainController.Instance.DeviceConnectionChanged += onChange;
            int exitCode = -1;
            // Main is not public and is invoked through reflection with an empty argument array,
            // which means start without a package.
            var program = new Thread(() =>
                exitCode = (int)typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                                                .Invoke(null, new object[] { new string[0] }));
            // Windows Forms needs a single-threaded apartment for the program's window.
            program.SetApartmentState(ApartmentState.STA);
            try
            {
                program.Start();
                Assert.True(scanned.WaitOne(60000), "the Connection click did not scan");
                Assert.False(result.Status);
                Assert.Equal(CallMode.Normal, MainController.CallMode);
                Assert.Equal(ExecModes.Normal, MainController.Instance.ExecutionMode);

                Form window = MainController.MainForm;
                // The window belongs to the program thread, so it is closed through Invoke on that
                // thread.
                window.Invoke(new Action(window.Close));
                // Closing the window must end Main within 30 s with exit code 0.
                Assert.True(program.Join(30000), "closing the window did not end the program");
                Assert.Equal(0, exitCode);
            }
            finally
            {
                MainController.Instance.DeviceConnectionChanged -= onChange;
                // The program's end terminated the TORMEREX library that the shared controller uses.
                TORMEREXLib.Initialize();
            }
        }

        [Fact]
        public void PackageArgumentRunsThePackageAndAMissingOneEndsWithNoFile()
        {
            MainController controller = TestHost.Controller;
            // A package path as the only argument switches the call mode to Dup even though the
            // file does not exist, and the exit code records the missing file.
            controller.Initialize(new[] { Path.Combine(Path.GetTempPath(), "missing-package.dup") });
            Assert.Equal(CallMode.Dup, MainController.CallMode);
            Assert.Equal(DupReturnCodes.DUP_ERROR_NO_FILE, MainController.DupExitCode);
        }

        [Fact]
        public void FirmwareUpdateIsNeededUnlessTheVersionsAreEqual()
        {
            MainController controller = TestHost.Controller;
            string tagged = Path.GetTempFileName();
            // A file that starts with a ":FW-Version_" tag line compares the current version with
            // the tagged one.
            File.WriteAllText(tagged, ":FW-Version_ 3.17\r\n:00000001FF\r\n");
            // Equal to the tag, no update is needed. With "3.16", one is.
            Assert.False(controller.CheckFwUpdateNeed("3.17", "", tagged));
            Assert.True(controller.CheckFwUpdateNeed("3.16", "", tagged));
            string untagged = Path.GetTempFileName();
            // Without a tag, the second argument decides.
            File.WriteAllText(untagged, ":00000001FF\r\n");
            // Even a current value equal to the file's whole content needs an update when the
            // second argument is empty.
            Assert.True(controller.CheckFwUpdateNeed(":00000001FF", "", untagged));
            // Equal first and second arguments mean no update. "2.0" against "2.1" means one is
            // needed.
            Assert.False(controller.CheckFwUpdateNeed("2.0", "2.0", untagged));
            Assert.True(controller.CheckFwUpdateNeed("2.0", "2.1", untagged));
        }

        [Fact]
        public void PackageXmlBecomesThePackageModel()
        {
            // ConvertXmlToObject turns the package XML into DeviceUpdatePackage.
            var package = (DeviceUpdatePackage)DeviceUpdatePackageHandler.ConvertXmlToObject(
                "<DeviceUpdatePackage><DupSettings><ExecMode>Unattended</ExecMode>" +
                "<NoDeviceFoundMessageBoxIcon>Warning</NoDeviceFoundMessageBoxIcon><UpdateLogDir>logs</UpdateLogDir></DupSettings>" +
                "<OriginalDeviceSetup><DeviceUpdate><SetupRegex>^0x1ACA_</SetupRegex><SetupRegex>_0x0205_</SetupRegex>" +
                "<BeginWith>Configuration</BeginWith><Firmware Order=\"2\" ForceUpdate=\"true\" UpdateTimeout=\"60000\" Version=\"3.17\">fw.bin</Firmware>" +
                "<DisplayImage Order=\"1\" Page=\"2\" Pos=\"5\">logo.bmp</DisplayImage></DeviceUpdate></OriginalDeviceSetup></DeviceUpdatePackage>",
                typeof(DeviceUpdatePackage));

            Assert.Equal(ExecModes.Unattended, package.DupSettings.ExecMode);
            Assert.Equal("Warning", package.DupSettings.NoDeviceFoundMessageBoxIcon.ToString());
            Assert.Equal("logs", package.DupSettings.UpdateLogDir);
            DeviceUpdate setup = Assert.Single(package.OriginalDeviceSetup);
            Assert.Equal(new[] { "^0x1ACA_", "_0x0205_" }, setup.SetupRegex);
            // BeginWithSpecified is true because a BeginWith element is present.
            Assert.True(setup.BeginWithSpecified);
            Assert.Equal(DeviceUpdateStepType.Configuration, setup.BeginWith);
            // Only a ForceFwUpdate element would set this. The Firmware element's ForceUpdate
            // attribute is separate.
            Assert.False(setup.ForceFwUpdateSpecified);
            // Items keep the order of the XML, not the Order attributes: Firmware with Order 2
            // comes first.
            var firmware = Assert.IsType<DeviceUpdateStepFirmware>(setup.Items[0]);
            Assert.Equal("fw.bin", firmware.Value);
            Assert.True(firmware.ForceUpdate);
            Assert.Equal(60000, firmware.UpdateTimeout);
            Assert.Equal("3.17", firmware.Version);
            var image = Assert.IsType<DeviceUpdateStepDisplayImage>(setup.Items[1]);
            Assert.Equal(new[] { 1, 2, 5 }, new[] { image.Order, image.Page, image.Pos });

            string unreadable = Path.GetTempFileName();
            File.WriteAllText(unreadable, "<DeviceUpdatePackage><DupSettings><NoDeviceFoundMessageBoxIcon>Bogus</NoDeviceFoundMessageBoxIcon></DupSettings></DeviceUpdatePackage>");
            // An icon name outside the enum makes the handler's constructor throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new DeviceUpdatePackageHandler(new FileInfo(unreadable)));
        }

        [Fact]
        public void PackageEntryOutsideTheExtractionFolderIsRejected()
        {
            // GetDupEntryPath is private and static, so it is looked up and invoked through
            // reflection.
            MethodInfo getDupEntryPath = typeof(MainController).GetMethod("GetDupEntryPath", BindingFlags.NonPublic | BindingFlags.Static);
            string extractPath = Path.Combine(Path.GetTempPath(), "DUP");
            // The entry's forward slash becomes the path separator below the extraction folder.
            Assert.Equal(Path.Combine(extractPath, "Firmware", "fw.bin"), getDupEntryPath.Invoke(null, new object[] { extractPath, "Firmware/fw.bin" }));
            // "../evil.txt" resolves outside the folder, so the method throws IOException, which
            // reflection wraps in TargetInvocationException.
            var thrown = Assert.Throws<TargetInvocationException>(() => getDupEntryPath.Invoke(null, new object[] { extractPath, "../evil.txt" }));
            Assert.IsType<IOException>(thrown.InnerException);
        }
    }
}
