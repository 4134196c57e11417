using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Enumerates the attached devices and creates <see cref="TORMEREXDevice" /> objects.
    /// It is initialized and destroyed by <see cref="TORMEREXLib" />.
    /// </summary>
    public static class TORMEREXDeviceManager
    {
        /// <summary>
        /// root object of the native library, for the general properties
        /// </summary>
        private static TORMEREXObject _tormerexObject = null;

        /// <summary>
        /// devices created by <see cref="CreateDevice" />, disposed by <see cref="destroy" />
        /// </summary>
        private static List<TORMEREXDevice> _devices = new List<TORMEREXDevice>();

        private static bool _createFlagSkipInit = false;

        /// <summary>
        /// Initializes the device manager; called by <see cref="TORMEREXLib.Initialize" />.
        /// </summary>
        internal static void Initialize()
        {
            _tormerexObject = new TORMEREXObject();
        }

        /// <summary>
        /// Disposes all devices created by <see cref="CreateDevice" />; called by <see cref="TORMEREXLib.Terminate" />.
        /// </summary>
        internal static void destroy()
        {
            lock (_devices)
            {
                foreach (TORMEREXDevice device in _devices)
                {
                    device.Dispose();
                }
                _devices.Clear();
            }

            if (_tormerexObject != null)
            {
                _tormerexObject.Dispose();
                _tormerexObject = null;
            }
        }

        /// <summary>
        /// Regular expression selecting the device paths that <see cref="EnumDevices" /> returns.
        /// </summary>
        /// <example>
        /// TORMEREXDeviceManager.DeviceFilter = @"^(BGR|PENTA)\";
        /// </example>
        public static string DeviceFilter
        {
            set
            {
                _tormerexObject.SetProperty(Property.General.DeviceFilter, value);
            }
        }

        /// <summary>
        /// If true, devices created by <see cref="CreateDevice" /> skip the device initialization.
        /// </summary>
        public static bool CreateFlagSkipInit
        {
            set
            {
                _createFlagSkipInit = value;
            }
        }

        /// <summary>
        /// Called once per device path by native code. The context is a GCHandle to the List being
        /// filled. Exceptions are swallowed because they must not cross into native code.
        /// </summary>
        private static int enumDeviceCallback(string devicePath, IntPtr context)
        {
            try
            {
                GCHandle handle = (GCHandle)context;
                List<string> devices = handle.Target as List<string>;
                devices.Add(devicePath);
            }
            catch (Exception)
            {
            }
            return 1;
        }

        /// <summary>
        /// Enumerates the paths of the attached devices.
        /// </summary>
        /// <returns>Array of device paths</returns>
        public static string[] EnumDevices()
        {
            List<string> deviceList = new List<string>();
            GCHandle deviceListHandle = GCHandle.Alloc(deviceList);
            try
            {
                Helper.ThrowIfFail(DDevApiNative.TORMEREXEnumDevices(new DDevApiNative.TORMEREXEnumDeviceFunc(enumDeviceCallback), (IntPtr)deviceListHandle));
            }
            finally
            {
                deviceListHandle.Free();
            }
            return deviceList.ToArray();
        }

        /// <summary>
        /// Creates the device with the given path.
        /// </summary>
        /// <param name="path">Device path, as returned by <see cref="EnumDevices" /></param>
        /// <returns>The device; it is disposed by <see cref="TORMEREXLib.Terminate" /> at the latest.</returns>
        public static TORMEREXDevice CreateDevice(string path)
        {
            DeviceCreationFlag flags = DeviceCreationFlag.Default;
            if (_createFlagSkipInit)
                flags |= DeviceCreationFlag.SkipInit;

            TORMEREXDevice device = new TORMEREXDevice(path, flags);
            lock (_devices)
            {
                _devices.Add(device);
            }
            return device;
        }
    }
}
