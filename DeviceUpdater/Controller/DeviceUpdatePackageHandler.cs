/*
 * Loads a device update package's XML settings file into a DeviceUpdatePackage object and turns it
 * into an ordered list of update steps for one device. The constructor reads and deserializes the
 * file and remembers its folder as PackageLocation. ScheduleDeviceUpdateSteps must then be called
 * with the device's identifiers. It picks the first matching setup, fills DeviceUpdateSteps and
 * turns each step's file name into a path under the package folder. An optional per-run text log
 * is written through CreateUpdateLogFile, AddUpdateLogLine and FinalizeUpdateLogFile, in that
 * order, and only when the settings name a log directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;

namespace DeviceUpdater.Controller
{
    internal class DeviceUpdatePackageHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeviceUpdatePackageHandler));

        /// <summary>
        /// The raw settings document; its InnerXml is the text that gets deserialized into
        /// _deviceUpdatePackage.
        /// </summary>
        private XmlDocument _defaultsConfigFile = new XmlDocument();
        private DeviceUpdatePackage _deviceUpdatePackage = new DeviceUpdatePackage();
        private string _packageLocation = "";
        /// <summary>
        /// Fixed at construction: true only when the package names a non-empty UpdateLogDir, and
        /// every update log method does nothing while it is false.
        /// </summary>
        private readonly bool _writeUpdateLog;
        /// <summary>
        /// Stays null until CreateUpdateLogFile opens it, so lines added before that are dropped.
        /// </summary>
        private TextWriter _updateLogWriter;

        /// <summary>
        /// Null until ScheduleDeviceUpdateSteps runs; afterwards the steps in execution order, or
        /// an empty array when no setup matched.
        /// </summary>
        public DeviceUpdateStep[] DeviceUpdateSteps { get; private set; }

        public ExecModes ExecMode
        {
            // Read from the deserialized settings on each access; nothing is cached here.
            get { return _deviceUpdatePackage.DupSettings.ExecMode; }
        }

        public MessageBoxIcon NoDeviceFoundMessageBoxIcon
        {
            // Converts by name: the settings value's enum name is parsed as a MessageBoxIcon, so a
            // name with no MessageBoxIcon member makes Enum.Parse throw ArgumentException.
            get { return (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), _deviceUpdatePackage.DupSettings.NoDeviceFoundMessageBoxIcon.ToString()); }
        }

        public string NoDeviceFoundMessageBoxText
        {
            get { return _deviceUpdatePackage.DupSettings.NoDeviceFoundMessageBoxText; }
        }

        public string NoDeviceFoundMessageBoxTitle
        {
            get { return _deviceUpdatePackage.DupSettings.NoDeviceFoundMessageBoxTitle; }
        }

        public string PackageLocation
        {
            get { return _packageLocation; }
            // Read by ScheduleDeviceUpdateSteps when it builds step paths; a value set later does
            // not change steps that were already scheduled.
            set { _packageLocation = value; }
        }

        public DeviceUpdatePackageHandler(FileInfo defaultsConfigFileInfo)
        {
            // The enter and parameter log texts are built only when debug logging is on.
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("defaultsConfigFileInfo", defaultsConfigFileInfo));
            }

            try
            {
                // Step files are looked up relative to the folder that holds the settings file.
                PackageLocation = defaultsConfigFileInfo.DirectoryName;
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched during Load.
                _defaultsConfigFile.XmlResolver = null;
                _defaultsConfigFile.Load(defaultsConfigFileInfo.FullName);

                // Passes the loaded document back through its XML text so that XmlSerializer can
                // build the typed package.
                _deviceUpdatePackage = (DeviceUpdatePackage)ConvertXmlToObject(_defaultsConfigFile.InnerXml, typeof(DeviceUpdatePackage));

                // Read right after deserializing, so a package without DupSettings throws here and
                // goes to the catch below.
                _writeUpdateLog = !string.IsNullOrEmpty(_deviceUpdatePackage.DupSettings.UpdateLogDir);
            }
            catch (Exception excepObj)
            {
                // A package that cannot be read is not run.
                _log.Error(excepObj);
                throw;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 into a memory stream and lets XmlSerializer build an
        /// ObjectType instance from it; the caller casts the result.
        /// </summary>
        public static object ConvertXmlToObject(string XmlString, Type ObjectType)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(XmlString));

            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(ObjectType);

            // Deserialize reads from this writer's BaseStream, which is memoryStream itself, still
            // at its start; nothing is written through the writer.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

            // All four handlers are empty, so unknown attributes, elements, nodes and unreferenced
            // objects are passed over and the rest of the document still deserializes.
            xs.UnreferencedObject += new System.Xml.Serialization.UnreferencedObjectEventHandler(xs_UnreferencedObject);
            xs.UnknownAttribute += new System.Xml.Serialization.XmlAttributeEventHandler(xs_UnknownAttribute);
            xs.UnknownElement += new System.Xml.Serialization.XmlElementEventHandler(xs_UnknownElement);
            xs.UnknownNode += new System.Xml.Serialization.XmlNodeEventHandler(xs_UnknownNode);

            // Malformed XML or content that does not fit ObjectType comes out as an
            // InvalidOperationException from Deserialize.
            return xs.Deserialize(xmlTextWriter.BaseStream);
        }

        public void AddUpdateLogLine(string Line)
        {
            // Drops the line when logging is off or when CreateUpdateLogFile has not run yet.
            if (_writeUpdateLog && _updateLogWriter != null)
            {
                // Each line starts with the local time to the millisecond, then a space.
                _updateLogWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + Line);
            }
        }

        public void CreateUpdateLogFile(string FileName)
        {
            if (_writeUpdateLog)
            {
                // Environment variables such as %TEMP% are expanded, and the setting is
                // overwritten with the result, so later reads see the expanded path.
                _deviceUpdatePackage.DupSettings.UpdateLogDir = Environment.ExpandEnvironmentVariables(_deviceUpdatePackage.DupSettings.UpdateLogDir);
                // CreateDirectory also makes any missing parent folders.
                if (!Directory.Exists(_deviceUpdatePackage.DupSettings.UpdateLogDir))
                {
                    Directory.CreateDirectory(_deviceUpdatePackage.DupSettings.UpdateLogDir);
                }

                // A backslash is added only when the folder lacks one, e.g. folder logs and
                // FileName run1 give logs\run1.log; a StreamWriter opened on a path overwrites an
                // existing file of that name.
                _updateLogWriter = new StreamWriter(_deviceUpdatePackage.DupSettings.UpdateLogDir + (_deviceUpdatePackage.DupSettings.UpdateLogDir.EndsWith("\\") ? "" : "\\") + FileName + ".log");
            }
        }

        public void FinalizeUpdateLogFile()
        {
            if (_writeUpdateLog && _updateLogWriter != null)
            {
                // Close flushes buffered lines to disk, so lines written earlier may only reach
                // the file at this point.
                _updateLogWriter.Close();
            }
        }

        /// <summary>
        /// Set device update steps
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="pid"></param>
        /// <param name="initialFirmware"></param>
        public void ScheduleDeviceUpdateSteps(string vid, string pid, string initialFirmware)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("vid", vid));
                _log.Debug(LogUtils.GetParamLog("pid", pid));
                _log.Debug(LogUtils.GetParamLog("initialFirmware", initialFirmware));
            }

            try
            {
                // Builds the key that each setup's regexes are matched against. VID and PID are
                // upper-cased but keep a lower-case x, and the firmware is only upper-cased, e.g.
                // 0x0a1b, 0x00ff and v1.2 give 0x0A1B_0x00FF_V1.2. A null argument throws here,
                // and the catch rethrows it.
                string initialSetup = (vid.ToUpper().Replace('X', 'x') + "_" + pid.ToUpper().Replace('X', 'x') + "_" + initialFirmware.ToUpper());

                DeviceUpdate originalDeviceSetup = null;
                List<DeviceUpdateStep> deviceUpdateSteps = new List<DeviceUpdateStep>();

                bool matchesInitialSetup = false;
                // Setups are tried in package order, and every regex of a setup must match; a
                // setup with no regexes matches any device.
                foreach (DeviceUpdate deviceSetup in _deviceUpdatePackage.OriginalDeviceSetup)
                {
                    matchesInitialSetup = true;
                    foreach (string setupRegex in deviceSetup.SetupRegex)
                    {
                        if (!Regex.IsMatch(initialSetup, setupRegex))
                        {
                            matchesInitialSetup = false;
                            break;
                        }
                    }

                    // When no setup matches, the list stays empty and DeviceUpdateSteps becomes an
                    // empty array.
                    if (matchesInitialSetup)
                    {
                        originalDeviceSetup = deviceSetup;

                        // With BeginWith set, steps follow a fixed type order instead of Order:
                        // the first firmware and first configuration (BeginWith decides which
                        // comes first), then the first display font, all display images and all
                        // licenses. RfidConfiguration steps are not scheduled on this path.
                        if (originalDeviceSetup.BeginWithSpecified)
                        {

                            // Defaults are written into the matched setup object itself, so they
                            // stay in place for later calls on the same package.
                            if (!originalDeviceSetup.ForceFwUpdateSpecified)
                            {
                                originalDeviceSetup.ForceFwUpdate = false;
                            }

                            if (!originalDeviceSetup.FwUpdateTimeoutSpecified)
                            {
                                originalDeviceSetup.FwUpdateTimeout = 900000;       // maximum fw update time = 15 minutes
                                originalDeviceSetup.FwUpdateTimeoutSpecified = true;
                            }

                            // The firmware step runs with the setup's force flag and timeout.
                            foreach (DeviceUpdateStepFirmware firmware in originalDeviceSetup.Items.OfType<DeviceUpdateStepFirmware>())
                            {
                                firmware.ForceUpdate = originalDeviceSetup.ForceFwUpdate;
                                firmware.UpdateTimeout = originalDeviceSetup.FwUpdateTimeout;
                            }

                            // Any BeginWith value other than Firmware puts the configuration step
                            // first.
                            switch (originalDeviceSetup.BeginWith)
                            {
                                case DeviceUpdateStepType.Firmware:
                                    foreach (object item in originalDeviceSetup.Items)
                                    {
                                        // IsAssignableFrom also accepts derived types, so
                                        // subclasses of a step type are picked up by these checks
                                        // too.
                                        if (typeof(DeviceUpdateStepFirmware).IsAssignableFrom(item.GetType()))
                                        {
                                            deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                            break;
                                        }
                                    }
                                    foreach (object item in originalDeviceSetup.Items)
                                    {
                                        if (typeof(DeviceUpdateStepConfiguration).IsAssignableFrom(item.GetType()))
                                        {
                                            deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                            break;
                                        }
                                    }
                                    break;

                                default:
                                    foreach (object item in originalDeviceSetup.Items)
                                    {
                                        if (typeof(DeviceUpdateStepConfiguration).IsAssignableFrom(item.GetType()))
                                        {
                                            deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                            break;
                                        }
                                    }
                                    foreach (object item in originalDeviceSetup.Items)
                                    {
                                        if (typeof(DeviceUpdateStepFirmware).IsAssignableFrom(item.GetType()))
                                        {
                                            deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                            break;
                                        }
                                    }
                                    break;
                            }

                            foreach (object item in originalDeviceSetup.Items)
                            {
                                if (typeof(DeviceUpdateStepDisplayFont).IsAssignableFrom(item.GetType()))
                                {
                                    deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                    break;
                                }
                            }

                            foreach (object item in originalDeviceSetup.Items)
                            {
                                // No break here, unlike the earlier loops: every display image is
                                // added, in package order.
                                if (typeof(DeviceUpdateStepDisplayImage).IsAssignableFrom(item.GetType()))
                                {
                                    deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                }
                            }

                            foreach (object item in originalDeviceSetup.Items)
                            {
                                if (typeof(DeviceUpdateStepLicense).IsAssignableFrom(item.GetType()))
                                {
                                    deviceUpdateSteps.Add((DeviceUpdateStep)item);
                                }
                            }
                        }
                        else
                        {
                            // Without BeginWith, every item is taken and then ordered by its Order
                            // value; an item that is not a DeviceUpdateStep makes this cast throw.
                            foreach (object item in originalDeviceSetup.Items)
                            {
                                deviceUpdateSteps.Add((DeviceUpdateStep)item);
                            }

                            // sort for "Order"
                            bool sorted;
                            // Bubble sort, so steps with equal Order keep their order from the
                            // package; sorted is true once a full pass makes no swap.
                            do
                            {
                                sorted = true;

                                // Example: Orders 3,1,2 become 1,3,2 and then 1,2,3 in one pass,
                                // and a second pass with no swap ends the loop.
                                for (int i = 0; i < deviceUpdateSteps.Count - 1; i++)
                                {
                                    if (deviceUpdateSteps[i].Order > deviceUpdateSteps[i + 1].Order)
                                    {
                                        DeviceUpdateStep tmp = deviceUpdateSteps[i];
                                        deviceUpdateSteps[i] = deviceUpdateSteps[i + 1];
                                        deviceUpdateSteps[i + 1] = tmp;

                                        sorted = false;
                                    }
                                }
                            }
                            while (!sorted);
                        }

                        // Stops at the first matching setup, so later setups cannot add steps.
                        break;
                    }
                }

                DeviceUpdateSteps = deviceUpdateSteps.ToArray();

                foreach (DeviceUpdateStep step in DeviceUpdateSteps)
                {
                    // Values that already start with PackageLocation are left alone, so scheduling
                    // again does not prefix twice; with an empty PackageLocation every value
                    // starts with it and none changes.
                    if (!string.IsNullOrEmpty(step.Value) && !step.Value.StartsWith(PackageLocation))
                    {
                        if (typeof(DeviceUpdateStepFirmware).IsAssignableFrom(step.GetType()))
                        {
                            // e.g. PackageLocation pkg and value fw.bin give pkg\Firmware\fw.bin.
                            step.Value = PackageLocation + "\\Firmware\\" + step.Value;
                        }
                        else if (typeof(DeviceUpdateStepConfiguration).IsAssignableFrom(step.GetType()))
                        {
                            step.Value = PackageLocation + "\\Configuration\\" + step.Value;
                        }
                        else if (typeof(DeviceUpdateStepDisplayImage).IsAssignableFrom(step.GetType()))
                        {
                            // Combined with the platform's separator: the image is opened by GDI+,
                            // which does not map backslashes on other platforms.
                            step.Value = Path.Combine(PackageLocation, "DisplayImages", step.Value);
                        }
                        else if (typeof(DeviceUpdateStepDisplayFont).IsAssignableFrom(step.GetType()))
                        {
                            step.Value = PackageLocation + "\\DisplayFont\\" + step.Value;
                        }
                        else if (typeof(DeviceUpdateStepRfidConfiguration).IsAssignableFrom(step.GetType()))
                        {
                            // Reached only for steps from the Order-sorted path, because the
                            // BeginWith path schedules no RfidConfiguration steps.
                            step.Value = PackageLocation + "\\RfidConfiguration\\" + step.Value;
                        }
                        else if (typeof(DeviceUpdateStepLicense).IsAssignableFrom(step.GetType()))
                        {
                            step.Value = PackageLocation + "\\License\\" + step.Value;
                        }
                    }
                }
            }
            catch (Exception excepObj)
            {
                // Passed on, so that the run does not go on with unset or partly prefixed steps.
                _log.Error(excepObj);
                throw;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        private static void xs_UnknownAttribute(object sender, System.Xml.Serialization.XmlAttributeEventArgs e) { }

        private static void xs_UnknownElement(object sender, System.Xml.Serialization.XmlElementEventArgs e) { }

        private static void xs_UnknownNode(object sender, System.Xml.Serialization.XmlNodeEventArgs e) { }

        private static void xs_UnreferencedObject(object sender, System.Xml.Serialization.UnreferencedObjectEventArgs e) { }
    }
}
