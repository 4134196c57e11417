/*
 * Runs the program with /dump and checks the exit code and the semicolon-separated file it writes.
 * It also checks how UpdateValidator names a device type. Each test first sets the attached
 * devices through TestHost and then runs the program in the test state folder.
 */
using System.IO;
using DeviceUpdater.Controller;
using Xunit;

namespace DeviceUpdater.Tests
{
    public class DumpTests
    {
        [Fact]
        public void DumpWritesOneLinePerAttachedDevice()
        {
            TestHost.Attach(@"PENTA\VID_1ACA&PID_0205\SN0001", "PAGESCAN");
            string file = Path.Combine(TestHost.StateDir, "out", "dump.csv");

            Assert.Equal(DumpReturnCodes.DumpSuccess, (DumpReturnCodes)TestHost.RunProgram("/dump", file));

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("Timestamp;DeviceType;UsbVid;UsbPid;SerialNo;FirmwareVersion;FirmwareCompileDateTime;ProductionId;", lines[0]);
            // The file holds a header and two rows. The PageScan row comes before the PENTA row,
            // although PAGESCAN was attached second.
            Assert.Equal(3, lines.Length);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d;PageScan;0x1AC2;0x000F;PS000001;", lines[1]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d;PENTA Scanner 4X;0x1ACA;0x0205;SN0001;11110101\.00000035;", lines[2]);
        }

        [Fact]
        public void DumpToAFileThatCannotBeCreatedEndsWithDumpErrorFile()
        {
            TestHost.Attach();
            // The state folder already exists as a directory, so no file of that name can be
            // created and the dump ends with DumpErrorFile.
            Assert.Equal(DumpReturnCodes.DumpErrorFile, (DumpReturnCodes)TestHost.RunProgram("/dump", TestHost.StateDir));
        }

        [Fact]
        public void DumpToABareFileNameWritesItIntoTheWorkingFolder()
        {
            TestHost.Attach();
            Assert.Equal(DumpReturnCodes.DumpSuccess, (DumpReturnCodes)TestHost.RunProgram("/dump", "dump.csv"));
            // A bare name is written into the working folder, which here is the state folder. With
            // nothing attached, only the header line is written.
            Assert.Single(File.ReadAllLines(Path.Combine(TestHost.StateDir, "dump.csv")));
        }

        [Fact]
        public void DeviceTypeIsNamedByVidAndPid()
        {
            var validator = new UpdateValidator();
            Assert.Equal("QueueBuster", validator.GetDeviceTypeName("0x1ACA", "0x0201", "00000003.00000017"));
            // A PID without a known name yields Unknown rather than an error.
            Assert.Equal("Unknown", validator.GetDeviceTypeName("0x1ACA", "0x0999", "00000003.00000017"));
        }
    }
}
