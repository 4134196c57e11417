/*
 * Tests the smart card reader over PC/SC: the EEPROM and firmware data read at connect, the split
 * of reader responses into data and status word, firmware and configuration updates, RFID APDU
 * configuration and the choice of RFID reader. Most tests attach the reader through TestHost,
 * connect it with the shared controller, and then inspect the "apdus" item, which records each
 * APDU sent as an upper-case hex line. The Probe subclass opens the reader's protected response
 * helpers to direct calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using Xunit;

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// The smart card reader and the RFID readers over PC/SC, with the winscard stand-in: the
    /// STUB_DEVICES entry "SCR" is the reader "CALREFEN GmbH SmartCard Reader 0", which by the
    /// RfidConfig table is also its own RFID reader.
    /// </summary>
    public class SmartCardTests
    {
        /// <summary>
        /// Name under which TestHost attaches the reader and keeps its items.
        /// </summary>
        private const string Scr = "SCR";

        /// <summary>
        /// Three APDUs in hex. One run of them reports progress 33, 66 and 100. The lower-case hex
        /// of the third is recorded in upper case.
        /// </summary>
        private const string RfidConfig =
            "<RfidConfig><Apdus>" +
            "<Apdu><Name>Activate all antennas</Name><CommandBytes>FF680008010301</CommandBytes></Apdu>" +
            "<Apdu><Name>RF field reset</Name><CommandBytes>FF680019010001</CommandBytes></Apdu>" +
            "<Apdu><Name>Load key</Name><CommandBytes>ff82000006a0a1a2a3a4a5</CommandBytes></Apdu>" +
            "</Apdus></RfidConfig>";

        [Fact]
        public void ConnectReadsFirmwareDataAndEepromValues()
        {
            TestHost.Attach(Scr);
            // Keep here takes strings, and the PCB revision below takes raw bytes.
            TestHost.Keep(Scr, "firmware_version", "2.17");
            TestHost.Keep(Scr, "firmware_compile_date", "Mar 03 2026");
            TestHost.Keep(Scr, "firmware_compile_time", "08:15:00");
            TestHost.Keep(Scr, "serial_number", "SC123456");
            TestHost.Keep(Scr, "production_id", "P77");
            TestHost.Keep(Scr, "pcb_revision", new byte[] { 0, 3, 2 });

            CalrefenDevice device = TestHost.Connect();

            Assert.Equal(CalrefenDeviceTypes.CalrefenSmartCardReaderDevice, device.DeviceType);
            // "2.17" is split at the dot into major "2" and minor "17".
            Assert.Equal("2", device.FirmwareMajor);
            Assert.Equal("17", device.FirmwareMinor);
            // The kept compile date and time are joined with one space.
            Assert.Equal("Mar 03 2026 08:15:00", device.FirmwareCompileDateTime);
            Assert.Equal("SC123456", device.SerialNo);
            Assert.Equal("P77", device.ProdId);
            Assert.Equal("3.2", device.PcbRev);
            Assert.True(device.HasRfidReader);
            // The window shows the version rejoined as major.minor.
            Assert.Equal("2.17", TestHost.Window.CurrentFirmware);
            Assert.Equal("0x0300", TestHost.Window.CurrentPid);
        }

        [Fact]
        public void ABadStatusWordIsAnError()
        {
            var reader = new Probe();

            // The last two bytes become the status word, and all bytes before them become the
            // data.
            Assert.True(reader.Parse(new byte[] { 0x31, 0x2E, 0x30, 0x6D, 0x00 }, out byte[] data, out byte[] statusWord));
            Assert.Equal(new byte[] { 0x31, 0x2E, 0x30 }, data);
            Assert.Equal(new byte[] { 0x6D, 0x00 }, statusWord);
            // Any status word other than "9000" throws an Exception whose message carries the
            // status word in hex.
            Assert.Equal("Bad PCSC response (StatusWord = 6D00)", Assert.Throws<Exception>(() => reader.Check("6D00")).Message);
            reader.Check("9000");

            // One byte is too short for a status word: parsing fails, and both outputs are empty
            // arrays rather than null.
            Assert.False(reader.Parse(new byte[] { 0x90 }, out data, out statusWord));
            Assert.Empty(data);
            Assert.Empty(statusWord);
            // An empty status word is an error too.
            Assert.Throws<Exception>(() => reader.Check(""));

            // The reader answers an unknown EEPROM key with 6A 88; GetKeyValue then gives nothing.
            TestHost.Attach(Scr);
            Assert.Empty(TestHost.Connect().GetKeyValue((EepromKeys)7));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UpdatesSwitchToUsbDriveModeAndReportTheirFailureHere(bool firmware)
        {
            // Firmware and configuration updates take the same path, so one theory covers both.
            TestHost.Attach(Scr);
            TestHost.Connect();
            MainController controller = TestHost.Controller;
            // The content does not matter, because the update fails before the file is used.
            string file = Path.Combine(TestHost.StateDir, "update.bin");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

            // No drive labelled CALREFEN_SC_R can be seen here: DetectUsbDrive gives up after 30 s.
            UpdateFinishedEventArgs finish = firmware
                ? TestHost.RunToFinish(h => controller.FirmwareUpdateFinished += h, () => Assert.True(controller.SetFirmware(file)))
                : TestHost.RunToFinish(h => controller.ConfigUpdateFinished += h, () => Assert.True(controller.SetConfig(file)));

            // SetFirmware and SetConfig accept the file, yet the finish is unsuccessful. Before
            // failing, the device was still put into USB drive mode, and exactly one APDU was
            // sent.
            Assert.False(finish.Successful);
            Assert.True(File.Exists(TestHost.Kept(Scr, "usb_drive_mode")));
            Assert.Equal(new[] { "FF680002010001" }, File.ReadAllLines(TestHost.Kept(Scr, "apdus")));
        }

        [Fact]
        public void RfidConfigurationSendsEachApduToTheReader()
        {
            TestHost.Attach(Scr);
            TestHost.Connect();
            MainController controller = TestHost.Controller;
            // Collects every progress value of both runs in order.
            var progress = new List<int>();
            EventHandler<UpdateProgressChangedEventArgs> onProgress = (s, e) => progress.Add(e.ProgressValue);
            controller.RfidConfigUpdateProgressChanged += onProgress;
            try
            {
                // The same file twice: the first update leaves it closed. The second goes to a new
                // connection, since the device's worker may still be ending the first run.
                string file = TestHost.WriteFile("rfid.xml", RfidConfig);
                for (int i = 0; i < 2; i++)
                {
                    if (i > 0)
                    {
                        // The second run uses a fresh connection (see the comment above).
                        controller.Disconnect();
                        TestHost.Connect();
                    }
                    UpdateFinishedEventArgs finish = TestHost.RunToFinish(h => controller.RfidConfigUpdateFinished += h,
                                                                          () => Assert.True(controller.SetRfidConfig(file)));
                    Assert.True(finish.Successful);
                }

                // Three APDUs per run give 33, 66 and 100, matching 100·n/3 rounded down for n =
                // 1, 2, 3.
                Assert.Equal(new[] { 33, 66, 100, 33, 66, 100 }, progress);
                string[] apdus = { "FF680008010301", "FF680019010001", "FF82000006A0A1A2A3A4A5" };
                // Both runs sent the same three APDUs, in the same order.
                Assert.Equal(apdus.Concat(apdus), File.ReadAllLines(TestHost.Kept(Scr, "apdus")));
            }
            finally
            {
                // The handler is removed so that later tests on the shared controller do not
                // append to this list.
                controller.RfidConfigUpdateProgressChanged -= onProgress;
            }
        }

        [Fact]
        public void AnInvalidRfidConfigurationIsRefused()
        {
            TestHost.Attach(Scr);
            TestHost.Connect();
            // An odd number of hex digits is against RfidConfig.xsd.
            string file = TestHost.WriteFile("rfid.xml", RfidConfig.Replace("FF680019010001", "FF68001901000"));

            // Validation rejects the file before anything is sent, so no "apdus" item appears.
            Assert.Equal("XML file is not valid!", Assert.Throws<Exception>(() => TestHost.Controller.SetRfidConfig(file)).Message);
            Assert.False(File.Exists(TestHost.Kept(Scr, "apdus")));
        }

        [Fact]
        public void TheRfidReaderIsPickedByTheRfidConfigTable()
        {
            MainController controller = TestHost.Controller;
            // Both the smart card reader and the RFID reader are attached.
            TestHost.Attach(Scr, "RFID");

            // The lookup is by VID and PID. 0x1AC2/0x0300 resolves to the smart card reader
            // itself.
            Assert.Equal("CALREFEN GmbH SmartCard Reader 0", RfidReaderFactory.CreateRfidReader(0x1AC2, 0x0300).ReaderName);
            // A PID that is not in the table gives null.
            Assert.Null(RfidReaderFactory.CreateRfidReader(0x1AC2, 0x0200));
            // The using block disposes the reader after one APDU.
            using (RfidReader reader = RfidReaderFactory.CreateRfidReader(0x1ACA, 0x0205))
            {
                Assert.Equal("CALREFEN GmbH RFID Reader 0", reader.ReaderName);
                reader.Connect();
                reader.SendApdu(new byte[] { 0xFF, 0x68, 0x00, 0x19, 0x01, 0x00, 0x01 });
            }
            Assert.Equal(new[] { "FF680019010001" }, File.ReadAllLines(TestHost.Kept("RFID", "apdus")));

            // Attaching only the reader again leaves 0x1ACA/0x0205 without a present reader, so
            // the factory returns null.
            TestHost.Attach(Scr);
            Assert.Null(RfidReaderFactory.CreateRfidReader(0x1ACA, 0x0205));
        }

        /// <summary>Reaches the reader's response parsing.</summary>
        private class Probe : CalrefenSmartCardReaderDevice
        {
            /// <summary>
            /// Passes the reader's own protected parsing through unchanged.
            /// </summary>
            public bool Parse(byte[] response, out byte[] data, out byte[] statusWord)
            {
                return TryParseResponse(response, out data, out statusWord);
            }

            /// <summary>
            /// Throws exactly as the reader does on a response's status word.
            /// </summary>
            public void Check(string statusWord)
            {
                ThrowOnError(statusWord);
            }
        }
    }
}
