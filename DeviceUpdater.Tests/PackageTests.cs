/*
 * Builds small update packages, as zip files or as a plain folder with a defaults_config.xml, and
 * runs the program on them in Silent mode. The tests check the exit code, the files the attached
 * device kept and the DUP log. The last test calls DeviceUpdatePackageHandler directly to check
 * which setup is chosen for a device and in what order its steps run. Steps come from the
 * DeviceUpdate element whose SetupRegex matches, and each step file lives in a folder named after
 * its kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DeviceUpdater.Controller;
using Ionic.Zip;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// Update packages, each test with its own small package, run in Silent mode by the program.
    /// </summary>
    public class PackageTests
    {
        private const string QueueBuster = @"BGR\VID_1ACA&PID_0201\QB01";
        private const string Penta = @"PENTA\VID_1ACA&PID_0205\SN0001";
        private const string Firmware = ":FW-Version_ 3.18\r\n:00000001FF\r\n";

        /// <summary>
        /// Puts the settings into DupSettings after a fixed Silent ExecMode and wraps the setup in
        /// a single DeviceUpdate, so every package built here has exactly one setup.
        /// </summary>
        private static string Config(string settings, string setup)
        {
            return "<DeviceUpdatePackage><DupSettings><ExecMode>Silent</ExecMode>" + settings + "</DupSettings>"
                   + "<OriginalDeviceSetup><DeviceUpdate>" + setup + "</DeviceUpdate></OriginalDeviceSetup></DeviceUpdatePackage>";
        }

        /// <summary>Zips defaults_config.xml, the notes and the given step files into a package.</summary>
        private static string Package(string config, params string[] entriesAndContents)
        {
            // Every call writes the same package.dup path in the state folder, so a second call in
            // one test replaces the first package.
            string path = Path.Combine(TestHost.StateDir, "package.dup");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("defaults_config.xml", config);
                zip.AddEntry("UpdatePackageInfo.txt", "Test package");
                // The arguments must come in name and content pairs; an odd count makes the index
                // i + 1 run past the end and throw.
                for (int i = 0; i < entriesAndContents.Length; i += 2)
                {
                    zip.AddEntry(entriesAndContents[i], Encoding.UTF8.GetBytes(entriesAndContents[i + 1]));
                }
                zip.Save(path);
            }
            return path;
        }

        /// <summary>Runs "DeviceUpdater.exe package.dup" and returns its exit code.</summary>
        private static DupReturnCodes Run(string package)
        {
            return (DupReturnCodes)TestHost.RunProgram(package);
        }

        [Fact]
        public void SilentPackageUpdatesFirmwareAndConfigurationAndWritesItsLog()
        {
            TestHost.Attach(QueueBuster);
            string logDir = Path.Combine(TestHost.StateDir, "logs");
            // The SetupRegex matches the QueueBuster's VID and PID, and BeginWith puts Firmware
            // first.
            string package = Package(Config("<UpdateLogDir>" + logDir + "</UpdateLogDir>",
                                            "<SetupRegex>^0x1ACA_0x0201_</SetupRegex><BeginWith>Firmware</BeginWith>"
                                            + "<Firmware>fw.ldr</Firmware><Configuration>config.xml</Configuration>"),
                                     "Firmware/fw.ldr", Firmware, "Configuration/config.xml", "<Config>package</Config>");

            Assert.Equal(DupReturnCodes.DUP_SUCCESS, Run(package));
            Assert.Equal(Firmware, File.ReadAllText(TestHost.Kept(QueueBuster, "firmware.bin")));
            Assert.Equal("<Config>package</Config>", File.ReadAllText(TestHost.Kept(QueueBuster, "config.bin")));
            // Exactly one DUP_*.log is expected, in the log folder named in the settings.
            string log = File.ReadAllText(Directory.GetFiles(logDir, "DUP_*.log").Single());
            Assert.Contains("Device reconnected", log);
            Assert.Contains("Device update successful", log);
        }

        [Fact]
        public void AStepTheDeviceRefusesEndsTheRunInItsErrorStep()
        {
            TestHost.Attach(QueueBuster);
            string logDir = Path.Combine(TestHost.StateDir, "logs");
            // The stand-in refuses an empty configuration once the update has started.
            Run(Package(Config("<UpdateLogDir>" + logDir + "</UpdateLogDir>",
                               "<Configuration Order=\"1\">empty.xml</Configuration><Firmware Order=\"2\">fw.ldr</Firmware>"),
                        "Configuration/empty.xml", "", "Firmware/fw.ldr", Firmware));

            string log = File.ReadAllText(Directory.GetFiles(logDir, "DUP_*.log").Single());
            Assert.Contains("Error: Configuration update failed", log);
            Assert.DoesNotContain("Next update: Firmware", log);
            // No firmware.bin shows that the later step never ran.
            Assert.False(File.Exists(TestHost.Kept(QueueBuster, "firmware.bin")));
        }

        [Fact]
        public void APackageWithAnInvalidSetupRegexEndsWithAnError()
        {
            TestHost.Attach(QueueBuster);
            // The unbalanced parenthesis makes the regex invalid, so the run ends with DUP_ERROR
            // before any step writes firmware.
            Assert.Equal(DupReturnCodes.DUP_ERROR, Run(Package(Config("", "<SetupRegex>^0x1ACA_(</SetupRegex><Firmware>fw.ldr</Firmware>"), "Firmware/fw.ldr", Firmware)));
            Assert.False(File.Exists(TestHost.Kept(QueueBuster, "firmware.bin")));
        }

        [Fact]
        public void PackageForADeviceThatIsNotAttachedEndsWithNoDevice()
        {
            TestHost.Attach();
            // Attach with no arguments leaves no device attached, so the run ends with
            // DUP_ERROR_NO_DEVICE.
            Assert.Equal(DupReturnCodes.DUP_ERROR_NO_DEVICE, Run(Package(Config("", "<Firmware>fw.ldr</Firmware>"), "Firmware/fw.ldr", Firmware)));
        }

        [Fact]
        public void LicenseForAnotherSerialNumberIsSkipped()
        {
            TestHost.Attach(Penta);
            // The license lists SN0002 while the attached device is SN0001, so the step is skipped
            // and the run still succeeds.
            Assert.Equal(DupReturnCodes.DUP_SUCCESS, Run(Package(Config("", "<License Order=\"1\">other.lic</License>"), "License/other.lic",
                "{\"License\":{\"Guid\":\"6f1c7a52-3b0e-4d7e-9a51-0c2f4e8d1b11\",\"ArticleName\":\"Passport reading\",\"DeviceSerialNumbers\":[\"SN0002\"]}}")));
            // Kept is called with a dummy name only to find the device's folder, which must hold
            // no license_ file.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(TestHost.Kept(Penta, "x")), "license_*"));
        }

        [Fact]
        public void StepsAreChosenByTheFirstMatchingSetupAndOrdered()
        {
            TestHost.Attach();
            string dir = Path.Combine(TestHost.StateDir, "pkg");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "defaults_config.xml"),
                "<DeviceUpdatePackage><DupSettings><ExecMode>Silent</ExecMode></DupSettings><OriginalDeviceSetup>"
                + "<DeviceUpdate><SetupRegex>^0x1ACA_0x0205_</SetupRegex><BeginWith>Configuration</BeginWith>"
                + "<Firmware>fw1</Firmware><Firmware>fw2</Firmware><Configuration>c</Configuration><DisplayImage>i1</DisplayImage>"
                + "<License>l</License><DisplayFont>f</DisplayFont><DisplayImage>i2</DisplayImage><RfidConfiguration>r</RfidConfiguration></DeviceUpdate>"
                + "<DeviceUpdate><SetupRegex>^0x1AC2_</SetupRegex><Firmware Order=\"3\">a</Firmware><License Order=\"1\">b</License>"
                + "<RfidConfiguration Order=\"2\">c</RfidConfiguration></DeviceUpdate></OriginalDeviceSetup></DeviceUpdatePackage>");
            // The handler is built from an unpacked folder, so each step path is that folder plus
            // a subfolder per kind.
            var handler = new DeviceUpdatePackageHandler(new FileInfo(Path.Combine(dir, "defaults_config.xml")));

            // The lower-case VID still selects the first setup. With no Order attributes,
            // BeginWith puts Configuration first, followed by only the first Firmware, then
            // DisplayFont, both DisplayImages and License. fw2 and RfidConfiguration are left out.
            handler.ScheduleDeviceUpdateSteps("0x1aca", "0x0205", "11110101.00000035");
            // DisplayImage steps live in a DisplayImages folder, not a DisplayImage folder.
            Assert.Equal(new[] { dir + "\\Configuration\\c", dir + "\\Firmware\\fw1", dir + "\\DisplayFont\\f",
                                 Path.Combine(dir, "DisplayImages", "i1"), Path.Combine(dir, "DisplayImages", "i2"), dir + "\\License\\l" },
                         handler.DeviceUpdateSteps.Select(step => step.Value));
            var firmware = (DeviceUpdateStepFirmware)handler.DeviceUpdateSteps[1];
            // A Firmware step without attributes gets a timeout of 900000 and no forced update.
            Assert.Equal(900000, firmware.UpdateTimeout);
            Assert.False(firmware.ForceUpdate);

            handler.ScheduleDeviceUpdateSteps("0x1AC2", "0x000F", "4.12");
            // Here the Order attributes 1, 2 and 3 set the order. Backslashes are turned into
            // slashes so that GetDirectoryName splits the path on any platform.
            Assert.Equal(new[] { "License", "RfidConfiguration", "Firmware" },
                         handler.DeviceUpdateSteps.Select(step => Path.GetFileName(Path.GetDirectoryName(step.Value.Replace('\\', '/')))));

            handler.ScheduleDeviceUpdateSteps("0x1234", "0x0001", "1.0");
            // No setup matches, so scheduling again on the same handler leaves an empty list
            // instead of keeping the previous steps.
            Assert.Empty(handler.DeviceUpdateSteps);
        }
    }
}
