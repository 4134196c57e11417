using System;
using System.Runtime.InteropServices;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Class should be used as root wrapper object
    /// </summary>
    public static class TORMEREXLib
    {
        /// <summary>
        /// Represents the method that handles debug events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void DebugHandler(Object sender, TORMEREXDebugEventArgs args);

        /// <summary>
        /// Occurs on debug event
        /// </summary>
        private static event DebugHandler _debugEvent = null;

        /// <summary>
        /// root object of the native library
        /// </summary>
        private static TORMEREXObject _tormerexObject = null;

        /// <summary>
        /// indicates whether instance was disposed
        /// </summary>
        private static Boolean _disposed = false;

        /// <summary>
        /// native reference to debug function handler
        /// </summary>
        private static DDevApiNative.TORMEREXDebugFunc _debugFunction = null;

        /// <summary>
        /// unmanaged debug function address pointer
        /// </summary>
        private static IntPtr _debugFunctionAddr = IntPtr.Zero;

        /// <summary>
        /// Initializes TORMEREXLib.
        /// </summary>
        public static void Initialize()
        {
            // Initialize, Terminate and the isInitialized accessors share this lock; the lock is
            // reentrant on the same thread, so nested use by isInitialized works.
            lock (_lockIsInitialized)
            {
                // If you try to initialize an already initialized library,
                // do nothing.
                if (_isInitialized)
                    return;

                // Reset event-registration
                _debugEvent = null;

                // initialize null reference adress
                _nativeThisPtr = IntPtr.Zero;

                // create instance of the root object
                _tormerexObject = new TORMEREXObject();

                // pin managed instance of this object and get unmanaged address; the pin of a
                // failed earlier Initialize is released first
                if (_nativeThisHandle.IsAllocated)
                    _nativeThisHandle.Free();
                _nativeThisHandle = GCHandle.Alloc(_pinMeObj, GCHandleType.Pinned);
                _nativeThisPtr = _nativeThisHandle.AddrOfPinnedObject();

                // The delegate is kept in a static field so the GC does not collect it while
                // native code still holds its function pointer.
                _debugFunction = delegate(Int32 logLevel, String message, IntPtr passedContext)
                {
                    try
                    {
                        // Only callbacks that carry the context pointer registered by this library
                        // are forwarded; anything else is dropped.
                        if (_nativeThisPtr == passedContext)
                        {
                            if (_debugEvent != null)
                            {
                                // The root object is passed as the event sender instead of TORMEREXLib,
                                // which is static and has no instance.
                                _debugEvent(_tormerexObject, new TORMEREXDebugEventArgs((TORMEREXLogLevel)logLevel, message, passedContext));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                };

                // The native library must start before the device manager, which relies on it to
                // be running.
                Helper.ThrowIfFail(DDevApiNative.TORMEREXInitialize());
                TORMEREXDeviceManager.Initialize();

                // The function pointer is created once and reused for every register and
                // unregister call, so both calls refer to the same callback.
                _debugFunctionAddr = Marshal.GetFunctionPointerForDelegate(_debugFunction);

                _disposed = false;
                // This flag is set last, so a throw in any earlier step leaves the library
                // uninitialized and lets Initialize be called again.
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Terminates TORMEREXLib.
        /// </summary>
        public static void Terminate()
        {
            lock (_lockIsInitialized)
            {
                // Calling Terminate on a library that is not initialized does nothing, so repeated
                // calls are harmless.
                if (_isInitialized)
                    destroy(false);
            }
        }

        /// <summary>
        /// Occurs on debug event
        /// </summary>
        public static event DebugHandler DebugEvent
        {
            add
            {
                // Subscribing before Initialize throws, because the function pointer and context
                // do not exist yet.
                checkInitializationState();
                Boolean noSubscribers = false;

                lock (_lockDebugEvent)
                {
                    // The null check and the add happen together under the lock, so only the first
                    // subscriber sets noSubscribers to true.
                    noSubscribers = _debugEvent == null;
                    _debugEvent += value;
                }

                // this method should only be called once!
                if (noSubscribers)
                    DDevApiNative.TORMEREXRegisterDebugCallback(_debugFunctionAddr, _nativeThisPtr);

            }
            remove
            {
                checkInitializationState();
                bool noSubscribers = false;
                lock (_lockDebugEvent)
                {
                    // The removal and the null check happen together, so the native callback is
                    // unregistered only once the last handler has gone.
                    _debugEvent -= value;
                    noSubscribers = _debugEvent == null;
                }

                if (noSubscribers)
                    DDevApiNative.TORMEREXUnregisterDebugCallback(_debugFunctionAddr);
            }
        }

        /// <summary>
        /// Version of DDevAPI attached
        /// </summary>
        public static String ApiVersion
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.ApiVersion);
                return result;
            }
        }

        /// <summary>
        /// Compile date of DDevAPI
        /// </summary>
        public static String ApiCompileDate
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.ApiCompileDate);
                return result;
            }
        }

        /// <summary>
        /// Compile time of DDevAPI
        /// </summary>
        public static String ApiCompileTime
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.ApiCompileTime);
                return result;
            }
        }

        /// <summary>
        /// Hexadecimal key specifying the vendor specific customization package to load. 
        /// If an empty string is specified, vendor based customization is deactivated.
        /// </summary>
        public static String VendorKey
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.VendorKey);
                return result;
            }
            set
            {
                checkInitializationState();
                _tormerexObject.SetProperty(Property.General.VendorKey, value);
            }
        }

        /// <summary>
        /// Path for storing encode processing images, if the export of images is active.
        /// Never set a trailing backslash! The specified path must exist!
        /// Example: "C:\Images"
        /// 
        /// You have to active the flags before.
        /// @see ImageDebugFlags
        /// </summary>
        public static String ImageDebugPath
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.ImageDebugPath);
                return result;
            }
            set
            {
                checkInitializationState();
                _tormerexObject.SetProperty(Property.General.ImageDebugPath, value);
            }
        }

        /// <summary>
        /// Bitmask defining, when to export encode processing images. 
        /// If the mask set to no active bits (0x00000000), the export of images is deactivated.
        /// </summary>
        public static Int32 ImageDebugFlags
        {
            get
            {
                checkInitializationState();
                Int32 result = _tormerexObject.GetPropertyInt(Property.General.ImageDebugFlags);
                return result;
            }
            set
            {
                checkInitializationState();
                _tormerexObject.SetProperty(Property.General.ImageDebugFlags, value);
            }
        }

        /// <summary>
        /// Release date of DDevAPI
        /// </summary>
        public static String ApiReleaseDate
        {
            get
            {
                checkInitializationState();
                String result = _tormerexObject.GetPropertyString(Property.General.ApiReleaseDate);
                return result;
            }
        }

        /// <summary>
        /// Every public member calls this first, so using the library before Initialize or after
        /// Terminate fails with a clear message.
        /// </summary>
        private static void checkInitializationState()
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("TORMEREXLib is not initialized. Call TORMEREXLib.Initialize() before using the TORMEREXLib functionality");
            }
        }

        private static void destroy(Boolean disposing)
        {
            if (!_disposed)
            {
                // Devices are destroyed before TORMEREXTerminate so that no device handle is still in
                // use once the native library has shut down.
                TORMEREXDeviceManager.destroy();

                Helper.ThrowIfFail(DDevApiNative.TORMEREXTerminate());

                // The pinned handle is released only after native termination, when no more
                // callbacks can arrive with this context address.
                _nativeThisHandle.Free();

                _disposed = true;
                _debugEvent = null;

                // Setting the flag through the property takes the lock again; this works because
                // Monitor allows the same thread to reenter.
                isInitialized = false;
            }
        }

        /// <summary>
        /// Checks/changes the initialized-state.
        /// </summary>
        private static Boolean isInitialized {
            get
            {
                lock (_lockIsInitialized)
                {
                    return _isInitialized;
                }
            }
            set
            {
                lock (_lockIsInitialized)
                {
                    _isInitialized = value;
                }
            }
        }

        /// <summary>
        /// Reference to managed instance of TORMEREXLib
        /// </summary>
        private static readonly int _pinMeObj = 0;

        /// <summary>
        ///  Reference to unmanaged (pinned) instance of TORMEREXLib
        /// </summary>
        private static GCHandle _nativeThisHandle;

        /// <summary>
        ///  address of reference to unmanaged (pinned) instance of TORMEREXLib
        /// </summary>
        private static IntPtr _nativeThisPtr;

        /// <summary>
        /// Is Threadsafe during setting within Initialize().
        /// </summary>
        private static Object _lockIsInitialized = new Object();

        /// <summary>
        /// Is Threadsafe during setting within Initialize().
        /// </summary>
        private static Boolean _isInitialized = false;

        private static Object _lockDebugEvent = new Object();
    }
}
