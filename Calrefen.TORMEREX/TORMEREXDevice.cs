using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Drawing;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Represents a TORMEREX-Device
    /// </summary>
    public class TORMEREXDevice : TORMEREXObject
    {
        /// <summary>
        /// Documnet Status Handler
        /// </summary>
        public delegate void DocumentStatusHandler(object sender, TORMEREXDocumentStatusChangedEventArgs args);
        /// <summary>
        /// Device Arrival/Remoal Handler
        /// </summary>
        public delegate void DeviceAttachStatusHandler(object sender, TORMEREXDeviceAttachStatusEventArgs args);
        /// <summary>
        /// Power Mode Changed Handler
        /// </summary>
        public delegate void PowerModeChangedHandler(object sender, TORMEREXPowerModeChangedEventArgs args);
        /// <summary>
        /// Barcode Handler
        /// </summary>
        public delegate void BarcodeHandler(object sender, TORMEREXBarcodeEventArgs args);
        /// <summary>
        /// MSR-Stripe Handler
        /// </summary>
        public delegate void MsrHandler(object sender, TORMEREXMsrEventArgs args);
        /// <summary>
        /// OCR-Code Handler
        /// </summary>
        public delegate void OcrHandler(object sender, TORMEREXOcrEventArgs args);
        /// <summary>
        /// Image Available Handler
        /// </summary>
        public delegate void ImageAvailableHandler(object sender, TORMEREXImageAvailableEventArgs args);
        /// <summary>
        /// Image Request Done Handler
        /// </summary>
        public delegate void ImageRequestDoneHandler(object sender, TORMEREXImageRequestDoneEventArgs args);
        /// <summary>
        /// Proxmity Hanlder
        /// </summary>
        public delegate void ProximityHandler(object sender, TORMEREXProximityEventArgs args);
        /// <summary>
        /// Serial Stream Receive Handler
        /// </summary>
        public delegate void SerialStreamReceiveHandler(object sender, TORMEREXSerialStreamReceiveEventArgs args);
        /// <summary>
        /// Progess Handler
        /// </summary>
        public delegate void ProgressHandler(int currentStep, int numSteps, string currentTask);

        private string _devicePath;
        private bool _shutdown;
        private Thread _eventThread;
        private Event _eventFilter;
        private int _streamUpdateBufferSize = 1024 * 1024;

        /// <summary>
        /// Kept in a static field so the garbage collector cannot reclaim the marshalled delegate
        /// while a native operation may still call back through it.
        /// </summary>
        private static DDevApiNative.TORMEREXProgressFunc progressFunc = new DDevApiNative.TORMEREXProgressFunc(progressCallback);
        /// <summary>
        /// Stored in a field so the delegate stays reachable while the native enumeration calls it.
        /// </summary>
        private DDevApiNative.TORMEREXEnumDocumentDetectionStrategiesFunc strategyCallback = null;

        private object _lockShutdown = new object();
        private object _lockEventFilter = new object();

        private TORMEREXBcr _barcodeComponent = null;
        private Ocr _ocrComponent = null;
        private Msr _msrComponent = null;
        private TORMEREXImager _imagerComponent = null;

        /// <exclude />
        internal TORMEREXDevice(string devicePath, DeviceCreationFlag flags)
        {
            if (devicePath == null)
            {
                throw new ArgumentNullException("devicePath");
            }
            _devicePath = devicePath;

            // The native handle is created before the event thread starts, because pollEvents uses
            // Handle right away. A null handle throws here and no thread is started.
            IntPtr handle = DDevApiNative.TORMEREXCreateDeviceHandle(devicePath, (int)flags);
            Helper.ThrowIfNull(handle);
            Handle = handle;

            // The event thread starts as soon as the device object exists. Until a handler
            // subscribes, the filter is zero.
            _eventThread = new Thread(pollEvents);
            _eventThread.Name = "TORMEREX.Device.EventThread [" + _devicePath + "]";
            _eventThread.Start();
        }

        /// <summary>
        /// Frees all managed/unmanaged objects. Deinitializes the underlying library.
        /// </summary>
        public override void Dispose()
        {
            // The shutdown flag must be set before the join, or pollEvents never leaves its loop.
            // The join is bounded, so components and the handle may be released while a wait is
            // still returning.
            shutdown = true;
            EventThread.Join(Helper.TIMEOUT_THREAD_JOIN);

            // Components are disposed before base.Dispose, which is presumed to release the native
            // handle they were created from.
            DisposeComponents();
            base.Dispose();
        }

        /// <exclude />
        protected void DisposeComponents()
        {
            if (_barcodeComponent != null)
            {
                _barcodeComponent.Dispose();
                _barcodeComponent = null;
            }
            if (_msrComponent != null)
            {
                _msrComponent.Dispose();
                _msrComponent = null;
            }
            if (_ocrComponent != null)
            {
                _ocrComponent.Dispose();
                _ocrComponent = null;
            }
            if (_imagerComponent != null)
            {
                _imagerComponent.Dispose();
                _imagerComponent = null;
            }
        }

        #region Events

        /// <summary>
        /// TORMEREXDevice plugged event occurs if a client device is plugged to host device.
        /// </summary>
        public event DeviceAttachStatusHandler PluggedEvent
        {
            add
            {
                // The filter bits are added only for the first subscriber and cleared only when
                // the last one leaves. Arrival and removal share one handler list, so both bits
                // always change together.
                if (_deviceStatusChangedEvent == null)
                    EventFilter |= Event.DeviceArrival | Event.DeviceRemoval;
                _deviceStatusChangedEvent += value;
            }
            remove
            {
                _deviceStatusChangedEvent -= value;
                if (_deviceStatusChangedEvent == null)
                    EventFilter &= ~(Event.DeviceArrival | Event.DeviceRemoval);
            }
        }
        private event DeviceAttachStatusHandler _deviceStatusChangedEvent;

        /// <summary>
        /// Occurs for document status changes
        /// </summary>
        public event DocumentStatusHandler DocumentStatusChanged
        {
            add
            {
                if (_docStatusChangedEvent == null)
                    EventFilter |= Event.DeviceDocumentStatusChanged;
                _docStatusChangedEvent += value;
            }
            remove
            {
                _docStatusChangedEvent -= value;
                if (_docStatusChangedEvent == null)
                    EventFilter &= ~Event.DeviceDocumentStatusChanged;
            }
        }
        private event DocumentStatusHandler _docStatusChangedEvent;

        /// <summary>
        /// Occurs on changed in power mode
        /// </summary>
        public event PowerModeChangedHandler PowerModeChanged
        {
            add
            {
                if (_powerModeChangedEvent == null)
                    EventFilter |= Event.DevicePowerModeChanged;
                _powerModeChangedEvent += value;
            }
            remove
            {
                _powerModeChangedEvent -= value;
                if (_powerModeChangedEvent == null)
                    EventFilter &= ~Event.DevicePowerModeChanged;
            }
        }
        private event PowerModeChangedHandler _powerModeChangedEvent;

        /// <summary>
        /// Occurs on new magnetic stripe data
        /// </summary>
        public event MsrHandler MsrEvent
        {
            add
            {
                if (_msrEvent == null)
                {
                    // The MSR component is created lazily with the first subscriber and only if
                    // the device reports a reader. Creating it may need a connected device,
                    // because NumberOfMsrs is a device property.
                    if (_msrComponent == null && NumberOfMsrs > 0)
                        _msrComponent = new Msr(this, Helper.INDEX_DEFAULT_MSR);
                    EventFilter |= Event.DeviceMsr;
                }
                _msrEvent += value;
            }
            remove
            {
                _msrEvent -= value;
                if (_msrEvent == null)
                {
                    // The filter bit is cleared before the component is disposed. pollEvents reads
                    // the component once per pass, so a drain already in flight ends at its next
                    // read, which the disposed component fails.
                    EventFilter &= ~Event.DeviceMsr;
                    if (_msrComponent != null)
                    {
                        _msrComponent.Dispose();
                        _msrComponent = null;
                    }
                }
            }
        }
        private event MsrHandler _msrEvent;

        /// <summary>
        /// Occurs on new OCR data
        /// </summary>
        public event OcrHandler OcrEvent
        {
            add
            {
                if (_ocrEvent == null)
                {
                    if (_ocrComponent == null && NumberOfOcrs > 0)
                        _ocrComponent = new Ocr(this, Helper.INDEX_DEFAULT_OCR);
                    EventFilter |= Event.DeviceOcr;
                }
                _ocrEvent += value;
            }
            remove
            {
                _ocrEvent -= value;
                if (_ocrEvent == null)
                {
                    EventFilter &= ~Event.DeviceOcr;
                    if (_ocrComponent != null)
                    {
                        _ocrComponent.Dispose();
                        _ocrComponent = null;
                    }
                }
            }
        }
        private event OcrHandler _ocrEvent;

        /// <summary>
        /// Occurs on new barcode data
        /// </summary>
        public event BarcodeHandler BarcodeEvent
        {
            add
            {
                if (_barcodeEvent == null)
                {
                    if (_barcodeComponent == null && NumberOfBcrs > 0)
                    {
                        _barcodeComponent = new TORMEREXBcr(this, Helper.INDEX_DEFAULT_BARCODE);
                        // Uses a queue of 10 barcode entries. pollEvents drains this queue on each
                        // barcode event.
                        _barcodeComponent.QueueSize = 10;
                    }
                    EventFilter |= Event.DeviceBarcode;
                }
                _barcodeEvent += value;
            }
            remove
            {
                _barcodeEvent -= value;
                if (_barcodeEvent == null)
                {
                    EventFilter &= ~Event.DeviceBarcode;
                    if (_barcodeComponent != null)
                    {
                        _barcodeComponent.Dispose();
                        _barcodeComponent = null;
                    }
                }
            }
        }
        private event BarcodeHandler _barcodeEvent;

        /// <summary>
        /// Occurs on new image
        /// </summary>
        public event ImageAvailableHandler ImageAvailableEvent
        {
            add
            {
                if (_imageAvailableEvent == null)
                    EventFilter |= Event.DeviceImageAvailable;
                _imageAvailableEvent += value;
            }
            remove
            {
                _imageAvailableEvent -= value;
                if (_imageAvailableEvent == null)
                    EventFilter &= ~Event.DeviceImageAvailable;
            }
        }
        private event ImageAvailableHandler _imageAvailableEvent;

        /// <summary>
        /// Occurs when imaging request was done
        /// </summary>
        public event ImageRequestDoneHandler ImageRequestDoneEvent
        {
            add
            {
                if (_imageRequestDoneEvent == null)
                    EventFilter |= Event.DeviceImageRequestDone;
                _imageRequestDoneEvent += value;
            }
            remove
            {
                _imageRequestDoneEvent -= value;
                if (_imageRequestDoneEvent == null)
                    EventFilter &= ~Event.DeviceImageRequestDone;
            }
        }
        private event ImageRequestDoneHandler _imageRequestDoneEvent;


        /// <summary>
        /// Occurs by value changes of the proximity sensor
        /// </summary>
        public event ProximityHandler ProximityEvent
        {
            add
            {
                if (_proximityEvent == null)
                    EventFilter |= Event.DeviceProximity;
                _proximityEvent += value;
            }
            remove
            {
                _proximityEvent -= value;
                if (_proximityEvent == null)
                    EventFilter &= ~Event.DeviceProximity;
            }
        }
        private event ProximityHandler _proximityEvent;

        /// <summary>
        /// Occurs if new data has been received at serial stream
        /// </summary>
        public event SerialStreamReceiveHandler SerialStreamReceiveEvent
        {
            add
            {
                if (_serialStreamReceiveEvent == null)
                    EventFilter |= Event.DeviceSerialStreamReceiveData;
                _serialStreamReceiveEvent += value;
            }
            remove
            {
                _serialStreamReceiveEvent -= value;
                if (_serialStreamReceiveEvent == null)
                    EventFilter &= ~Event.DeviceSerialStreamReceiveData;
            }
        }
        private event SerialStreamReceiveHandler _serialStreamReceiveEvent;
        #endregion

        #region "Blocking" API
        /// <summary>
        /// Tries to connect to the device
        /// </summary>
        public void Connect()
        {
            // The imager component is created only after a successful connect, and kept when
            // Connect is called again. The reader components that Disconnect dropped are created
            // again for the handlers still subscribed.
            Helper.ThrowIfFail(DDevApiNative.TORMEREXConnect(Handle));
            if (_imagerComponent == null && NumberOfImagers > 0)
                _imagerComponent = new TORMEREXImager(this, Helper.INDEX_DEFAULT_IMAGER);
            if (_barcodeEvent != null && _barcodeComponent == null && NumberOfBcrs > 0)
            {
                _barcodeComponent = new TORMEREXBcr(this, Helper.INDEX_DEFAULT_BARCODE);
                _barcodeComponent.QueueSize = 10;
            }
            if (_msrEvent != null && _msrComponent == null && NumberOfMsrs > 0)
                _msrComponent = new Msr(this, Helper.INDEX_DEFAULT_MSR);
            if (_ocrEvent != null && _ocrComponent == null && NumberOfOcrs > 0)
                _ocrComponent = new Ocr(this, Helper.INDEX_DEFAULT_OCR);
        }

        /// <summary>
        /// Tries to disconnect from the device
        /// </summary>
        public void Disconnect()
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXDisconnect(Handle));
            // All component wrappers are dropped after disconnect, including the barcode, MSR and
            // OCR ones tied to event subscriptions. Those events stay subscribed, and Connect
            // creates their components again.
            DisposeComponents();
        }

        /// <summary>
        /// Checks to see if device is connected.
        /// </summary>
        /// <returns>A boolean value indicating if the device is connected or not.</returns>
        public bool IsConnected()
        {
            bool isConnected = Convert.ToBoolean(DDevApiNative.TORMEREXIsConnected(Handle));
            return isConnected;
        }

        /// <summary>
        /// Checks to see if device is plugged.
        /// </summary>
        /// <returns>
        /// A boolean indicating if the device is plugged or not.
        /// </returns>
        public bool IsPlugged()
        {
            bool isPlugged = Convert.ToBoolean(DDevApiNative.TORMEREXIsAttached(Handle));
            return isPlugged;
        }

        /// <summary>
        /// Reset the device.
        /// </summary>
        public void Reset()
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXReset(Handle));
        }

        /// <summary>
        /// Called once per file by native code. The context is a GCHandle to the List being filled.
        /// The return value of 1 is passed back to native code on every call. Exceptions are
        /// swallowed because they must not cross into native code.
        /// </summary>
        private static int enumFilesCallback(string filename, IntPtr context)
        {
            try
            {
                GCHandle handle = (GCHandle)context;
                List<string> files = handle.Target as List<string>;
                files.Add(filename);
            }
            catch (Exception)
            {
            }
            return 1;
        }

        /// <summary>
        /// Enumerate stored files.
        /// </summary>
        /// <returns>Array of filenames</returns>
        /// <example>
        /// using (Device device = _deviceList[0])
        /// {
        ///     device.Connect();
        ///     foreach (String file in device.EnumFiles())
        ///     {
        ///         Console.WriteLine("Filename: {0}", file);
        ///     }
        ///     device.Disconnect();
        /// }
        /// </example>
        public string[] EnumFiles()
        {
            List<string> fileList = new List<string>();
            // The list is kept alive through a normal GCHandle that is passed as context. The
            // handle is freed before the error check, so it is released on failure too.
            GCHandle fileListHandle = GCHandle.Alloc(fileList);
            int returnValue = DDevApiNative.TORMEREXEnumFiles(Handle, new DDevApiNative.TORMEREXEnumFilesFunc(enumFilesCallback), (IntPtr)fileListHandle);
            fileListHandle.Free();
            Helper.ThrowIfFail(returnValue);
            string[] fileListArr = fileList.ToArray();
            return fileListArr;
        }

        /// <summary>
        /// Updates device with new firmware data
        /// </summary>
        /// <param name="deviceData">Device data with the firmware data</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        public void UpdateDeviceData(TORMEREXDeviceData deviceData, ProgressHandler progressHandler)
        {
            // The handler is wrapped in a GCHandle because only an IntPtr context can cross to
            // native code. The handle is freed before the error check, so it is released on
            // failure too. A null handler is allowed, and progressCallback skips it.
            GCHandle progressHandle = GCHandle.Alloc(progressHandler);
            int returnValue = DDevApiNative.TORMEREXUpdateDeviceData(Handle, deviceData.Handle, progressFunc, (IntPtr)progressHandle);
            progressHandle.Free();
            Helper.ThrowIfFail(returnValue);
        }

        /// <summary>
        /// Buffer size will be used for update stream upload
        /// </summary>
        public int StreamUpdateBufferSize
        {
            get
            {
                return _streamUpdateBufferSize;
            }
            set
            {
                _streamUpdateBufferSize = value;
            }
        }

        /// <summary>
        /// Updates device with new firmware data using a stream
        /// </summary>
        /// <param name="inStream">Input stream to be used for update</param>
        /// <param name="flags">Flags used for device content</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        public void UpdateDeviceStream(Stream inStream, TORMEREXDeviceDataFlag flags, ProgressHandler progressHandler)
        {
            // The stream length must be known, so streams without a length are not supported. The
            // cast to int on totalToWrite limits the stream to about 1.7 GB.
            long bufferSize = StreamUpdateBufferSize;
            long totalBytes = inStream.Length;
            long bytesRemaining = inStream.Length;
            // An extra 25% is added to the total so that progress stays below 100% during the
            // upload. For example, a 4 MB stream gives 5 MB in total, so when every byte has been
            // sent the callback reports 80%. The last 100% report comes only after the
            // StreamUpdate is disposed.
            int reserveToWrite = (int)(inStream.Length * 0.25);
            int totalToWrite = (int)totalBytes + reserveToWrite;

            using (StreamUpdate update = new StreamUpdate(this, flags, totalBytes, bufferSize))
            {
                // Initial progress callback
                if (progressHandler != null)
                    progressHandler(0, 100, string.Format("Bytes Transfered: {0}/{1}", (totalBytes - bytesRemaining), totalBytes));
                while (bytesRemaining > 0)
                {
                    // Read Chunk
                    long chunkSize = Math.Min(bytesRemaining, bufferSize);
                    byte[] buffer = new byte[chunkSize];
                    // Read may return fewer bytes than asked for, so it is called until the chunk
                    // is full; a stream that ends early throws.
                    for (int read = 0, count; read < chunkSize; read += count)
                        if ((count = inStream.Read(buffer, read, (int)chunkSize - read)) == 0)
                            throw new EndOfStreamException();
                    update.Write(buffer);
                    bytesRemaining -= chunkSize;
                    // The percentage is computed in double to avoid integer overflow and
                    // truncation on large streams.
                    int percent = (int)(100.0 * ((double)(totalBytes - bytesRemaining) / totalToWrite));
                    if (progressHandler != null)
                        progressHandler(Math.Min(percent, 100), 100, string.Format("Bytes Transfered: {0}/{1}", (totalBytes - bytesRemaining), totalBytes));
                }
            }
            if (progressHandler != null)
                progressHandler(100, 100, "Update complete");
        }

        /// <summary>
        /// Retrieve device data.
        /// </summary>
        /// <param name="deviceData">Device data instance that the retrieved data will be injected into</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        /// <example>
        /// using (Device device = _deviceList[0])
        /// {
        ///     ConsoleKeyInfo info;
        ///     SortedDictionary<String, DeviceData> dataDictionary = new SortedDictionary<String, DeviceData>();
        ///     device.Connect();
        ///     Console.WriteLine("Update read values ?");
        ///     info = Console.ReadKey();
        ///     Console.WriteLine();
        ///     DeviceData data;
        ///     if (info.Key == ConsoleKey.Y)
        ///         data = new DeviceData(DataFlag.UPDATE_REQUEST);
        ///     else
        ///         data = new DeviceData(DataFlag.VALUE_REQUEST);
        ///     device.RetrieveDeviceData(data, progressCallback);
        ///     device.Disconnect();
        ///     Console.WriteLine("Retrieved Data: ");
        ///     foreach (String file in data.EnumContentIds())
        ///     {
        ///         Console.WriteLine(" > {0}", file);
        ///     }
        /// }
        /// </example>
        public void RetrieveDeviceData(TORMEREXDeviceData deviceData, ProgressHandler progressHandler)
        {
            GCHandle progressHandle = GCHandle.Alloc(progressHandler);
            int returnValue = DDevApiNative.TORMEREXRetrieveDeviceData(Handle, deviceData.Handle, progressFunc, (IntPtr)progressHandle);
            progressHandle.Free();
            Helper.ThrowIfFail(returnValue);
        }

        /// <summary>
        /// Executes a self calibration on the device.
        /// </summary>
        /// <param name="deviceData">Device data instance that the retrieved calibration data will be stored in</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        /// <remarks>
        /// You need to disconnect the device from the host and connect it to the special control platform unit before excuting this function
        /// </remarks>
        /// <example>
        /// using (Device device = _deviceList[0])
        /// {
        ///     device.Connect();
        ///     DeviceData data = new DeviceData();
        ///     Console.WriteLine("Calibration Started");
        ///     device.SelfCalibration(data, progressCallback);
        ///     Console.WriteLine("Calibration ended");
        ///     device.Disconnect();
        ///     // Enumerate all robust hashes in the calibration data
        ///     Console.WriteLine(" - Robust Hashes: {0}", data.EnumRobustHashes().Length);
        /// }
        /// </example>
        public void SelfCalibration(TORMEREXDeviceData deviceData, ProgressHandler progressHandler)
        {
            GCHandle progressHandle = GCHandle.Alloc(progressHandler);
            int returnValue = DDevApiNative.TORMEREXSelfCalibration(Handle, deviceData.Handle, progressFunc, (IntPtr)progressHandle);
            progressHandle.Free();
            Helper.ThrowIfFail(returnValue);
        }

        /// <summary>
		/// Gets an array of nvram keys
		/// </summary>
		/// <param name="nvramId">The ID of the NVRAM to enumerate keys for</param>
		/// <returns>An array of integer values that represent key IDs</returns>
        public int[] GetNvramKeys(TORMEREXNvramId nvramId)
        {
            // Get the current length of nvram key table and allocate enough space to store all keys
            int len = 0;
            // The key count is queried first so the array is sized exactly. len is passed by ref,
            // so the second call may report a different count, but the array keeps the first size.
            Helper.ThrowIfFail(DDevApiNative.TORMEREXGetNvramKeysSize(Handle, nvramId, out len));
            int[] keys = new int[len];
            Helper.ThrowIfFail(DDevApiNative.TORMEREXGetNvramKeys(Handle, nvramId, keys, ref len));

            return keys;
        }

        /// <summary>
        /// Get an entire Nvram data block
        /// </summary>
        /// <param name="nvramId">The ID of the NVRAM to dump</param>
        /// <returns>A collection of key, value pairs that contain all key data from an NVRAM block</returns>
        public Dictionary<int, byte[]> GetNvram(TORMEREXNvramId nvramId)
        {
            int[] keys = GetNvramKeys(nvramId);
            Dictionary<int, byte[]> nvram = new Dictionary<int, byte[]>();

            foreach (int key in keys)
            {
                // Keys are expected to be unique. A duplicate key from the device would make
                // Dictionary.Add throw.
                nvram.Add(key, GetNvramData(nvramId, key));
            }

            return nvram;
        }

        /// <summary>
        /// Write data to a kvp in NVRAM
        /// </summary>
        /// <param name="nvramId">The ID of the NVRAM to write to</param>
        /// <param name="keyId">Id of the key to write to</param>
        /// <param name="value">New data</param>
        public void SetNvramData(TORMEREXNvramId nvramId, int keyId, byte[] value)
        {
            // The array is pinned so its address stays valid during the native write. A null value
            // gives length 0.
            GCHandle valueHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
            try
            {
                IntPtr buffer = valueHandle.AddrOfPinnedObject();
                int length = value == null ? 0 : value.Length;

                Helper.ThrowIfFail(DDevApiNative.TORMEREXSetNvramData(Handle, (int)nvramId, keyId, buffer, length));
            }
            finally
            {
                valueHandle.Free();
            }
        }

        /// <summary>
        /// Read value of kvp from NVRAM
        /// </summary>
        /// <param name="nvramId">The ID of the NVRAM to read from</param>
        /// <param name="keyId">The ID of the Key to read</param>
        /// <returns>Value of the KVP</returns>
        public byte[] GetNvramData(TORMEREXNvramId nvramId, int keyId)
        {
            byte[] retValue = null;

            int length = 0;
            // The size is queried first so the buffer is sized exactly. The length written back by
            // the read is not used to trim the array.
            Helper.ThrowIfFail(DDevApiNative.TORMEREXGetNvramDataSize(Handle, (int)nvramId, keyId, out length));

            byte[] buffer = new byte[length];
            GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                IntPtr bufferPtr = bufferHandle.AddrOfPinnedObject();
                Helper.ThrowIfFail(DDevApiNative.TORMEREXGetNvramData(Handle, (int)nvramId, keyId, bufferPtr, out length));
                retValue = buffer;
            }
            finally
            {
                bufferHandle.Free();
            }

            return retValue;
        }

        /// <summary>
        /// Execute a device control
        /// </summary>
        /// <param name="deviceControl">Device control instance to execute</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        public void ExecuteDeviceControl(TORMEREXDeviceControl deviceControl, ProgressHandler progressHandler)
        {
            GCHandle progressHandle = GCHandle.Alloc(progressHandler);
            int returnValue = DDevApiNative.TORMEREXExecuteDeviceControl(Handle, deviceControl.Handle, progressFunc, (IntPtr)progressHandle);
            progressHandle.Free();
            Helper.ThrowIfFail(returnValue);
        }

        /// <summary>
        /// This function lets you execute a document move control.
        /// </summary>
        /// <param name="position">Move position</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        /// <remarks>
        /// The function takes the current status of the device into account.
        /// If the device is powered-off, it is powered-on automatically.
        /// </remarks>
        public void MoveDocument(TORMEREXDeviceControlPosition position, ProgressHandler progressHandler)
        {
            MoveDocument((int)position, progressHandler);
        }

        /// <summary>
        /// This function lets you execute a document move control.
        /// </summary>
        /// <param name="position">Move position</param>
        /// <param name="progressHandler">Reference to the user defined callback for operation progress information</param>
        /// <remarks>
        /// The function takes the current status of the device into account.
        /// If the device is powered-off, it is powered-on automatically.
        /// </remarks>
        public void MoveDocument(int position, ProgressHandler progressHandler)
        {
            // A temporary control object is built for each move and disposed after
            // ExecuteDeviceControl returns or throws.
            using (TORMEREXDeviceControl devCtrl = new TORMEREXDeviceControl())
            {
                devCtrl.ControlType = TORMEREXDeviceControlType.MoveDocument;
                devCtrl.Position = position;
                ExecuteDeviceControl(devCtrl, progressHandler);
            }
        }

        /// <summary>
        /// Enumerates the strategies available for the current device.
        /// </summary>
        /// <returns>List of supported strategies</returns>
        public List<string> GetDocumentDetectionStrategies()
        {
            List<string> strategies = new List<string>();

            // The list is captured in a closure, and a zero context is passed. Calls assume the
            // enumeration is synchronous, because the list is returned right after.
            strategyCallback = delegate(string strategy, IntPtr context)
            {
                strategies.Add(strategy);
            };

            int returnValue = DDevApiNative.TORMEREXEnumDocumentDetectionStrategies(Handle, strategyCallback, IntPtr.Zero);
            Helper.ThrowIfFail(returnValue);

            return strategies;
        }

        /// <summary>
        /// Retrieves the current document detection settings of the device.
        /// </summary>
        /// <returns>Document detection settings</returns>
        public TORMEREXDocumentDetectionSettings GetDocumentDetectionSettings()
        {
            // Get all required information and store them in a Settings object
            using (DocumentDetectionSettings settings = new DocumentDetectionSettings())
            {
                int returnValue = DDevApiNative.TORMEREXGetDocDetectionSettings(Handle, settings.Handle);
                Helper.ThrowIfFail(returnValue);

                return new TORMEREXDocumentDetectionSettings {
                                        Strategy = settings.Strategy,
                                        MarginFront = settings.MarginFront,
                                        MarginRear = settings.MarginRear,
                                        MarginLeft = settings.MarginLeft,
                                        MarginRight = settings.MarginRight
                                    };
            }
        }

        /// <summary>
        /// Sets the document detection settings of the device.
        /// </summary>
        /// <param name="settings"></param>
        public void SetDocumentDetectionSettings(TORMEREXDocumentDetectionSettings settings)
        {
            // Set the passed information using a Settings object
            using (DocumentDetectionSettings ddSettings = new DocumentDetectionSettings())
            {
                ddSettings.Strategy = settings.Strategy;
                ddSettings.MarginFront = settings.MarginFront;
                ddSettings.MarginRear = settings.MarginRear;
                ddSettings.MarginLeft = settings.MarginLeft;
                ddSettings.MarginRight = settings.MarginRight;

                int returnValue = DDevApiNative.TORMEREXSetDocDetectionSettings(Handle, ddSettings.Handle);
                Helper.ThrowIfFail(returnValue);
            }
        }

        /// <summary>
        /// Sends data to the serial stream with the specified ID
        /// </summary>
        /// <param name="streamID">The UID of the stream to send the data to</param>
        /// <param name="data">The data to send</param>
        public void SendToSerialStream(int streamID, byte[] data)
        {
            // A null data array throws NullReferenceException here, before any native call.
            int returnValue = DDevApiNative.TORMEREXSendToSerialStream(Handle, streamID, data, data.Length);
            Helper.ThrowIfFail(returnValue);
        }
        #endregion


        #region "Non-Blocking" API

        #region Properties

        /// <summary>
        /// Production ID of device
        /// </summary>
        /// <remarks>
        /// Can only be modified if MaintenanceMode ist set to True
        /// </remarks>
        public string ProductionId
        {
            get
            {
                string value = GetPropertyString(Property.Device.ProductionId);
                return value;
            }
            set
            {
                SetProperty(Property.Device.ProductionId, value);
            }
        }

        /// <summary>
        /// Serial number of device
        /// </summary>
        /// <remarks>
        /// Can only be modified if MaintenanceMode ist set to True
        /// </remarks>
        public string SerialNumber
        {
            get
            {
                string value = GetPropertyString(Property.Device.SerialNumber);
                return value;
            }
            set
            {
                SetProperty(Property.Device.SerialNumber, value);
            }
        }

        /// <summary>
        /// PCB revision of device
        /// </summary>
        /// <remarks>
        /// Can only be modified if MaintenanceMode ist set to True
        /// </remarks>
        public byte[] PcbRevision
        {
            get
            {
                byte[] value = GetPropertyData(Property.Device.PcbRevison);
                return value;
            }
            set
            {
                SetProperty(Property.Device.PcbRevison, value);
            }
        }

        /// <summary>
        /// Firmware version of device
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareVersion);
                return value;
            }
        }

        /// <summary>
        /// Firmware compile date
        /// </summary>
        public string FirmwareCompileDate
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareCompileDate);
                return value;
            }
        }

        /// <summary>
        /// Firmware compile time
        /// </summary>
        public string FirmwareCompileTime
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareCompileTime);
                return value;
            }
        }

                /// <summary>
        /// Bootloader version of device
        /// </summary>
        public string BootloaderVersion
        {
            get
            {
                string value = GetPropertyString(Property.Device.BootloaderVersion);
                return value;
            }
        }

        /// <summary>
        /// Bootloader compile date
        /// </summary>
        public string BootloaderCompileDate
        {
            get
            {
                string value = GetPropertyString(Property.Device.BootloaderCompileDate);
                return value;
            }
        }

        /// <summary>
        /// Bootloader compile time
        /// </summary>
        public string BootloaderCompileTime
        {
            get
            {
                string value = GetPropertyString(Property.Device.BootloaderCompileTime);
                return value;
            }
        }

                /// <summary>
        /// (Optional) extended firmware version of device
        /// </summary>
        public string FirmwareExtVersion
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareExtVersion);
                return value;
            }
        }

        /// <summary>
        /// (Optional) extended firmware compile date
        /// </summary>
        public string FirmwareExtCompileDate
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareExtCompileDate);
                return value;
            }
        }

        /// <summary>
        /// (Optional) extended firmware compile time
        /// </summary>
        public string FirmwareExtCompileTime
        {
            get
            {
                string value = GetPropertyString(Property.Device.FirmwareExtCompileTime);
                return value;
            }
        }

        /// <summary>
        /// Device type
        /// </summary>
        public TORMEREXDeviceType DeviceType
        {
            get
            {
                TORMEREXDeviceType value = (TORMEREXDeviceType)GetPropertyInt(Property.Device.Type);
                return value;
            }
        }

        /// <summary>
        /// Operating mode of the device
        /// </summary>
        /// <remarks>
        /// Can only be modified if MaintenanceMode ist set to True
        /// </remarks>
        public TORMEREXOperatingMode OperatingMode
        {
            get
            {
                TORMEREXOperatingMode value = (TORMEREXOperatingMode)GetPropertyInt(Property.Device.OperatingMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.OperatingMode, (int)value);
            }
        }

        /// <summary>
        /// Maintenance mode of the device
        /// </summary>
        public TORMEREXMaintenanceMode MaintenanceMode
        {
            get
            {
                TORMEREXMaintenanceMode value = (TORMEREXMaintenanceMode)GetPropertyInt(Property.Device.MaintenanceMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.MaintenanceMode, (int)value);
            }
        }

        /// <summary>
        /// Operating mode of rfid reader
        /// </summary>
        public TORMEREXRfidOperatingMode RfidOperatingMode
        {
            get
            {
                TORMEREXRfidOperatingMode value = (TORMEREXRfidOperatingMode)GetPropertyInt(Property.Device.RfidOperatingMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.RfidOperatingMode, (int)value);
            }
        }

        /// <summary>
        /// Operating mode of the feeder
        /// </summary>
        public TORMEREXFeederMode FeederMode
        {
            get
            {
                TORMEREXFeederMode value = (TORMEREXFeederMode)GetPropertyInt(Property.Device.FeederMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.FeederMode, (int)value);
            }
        }

        /// <summary>
        /// Operating mode of the feedback signal
        /// </summary>
        public TORMEREXFeedbackMode FeedbackMode
        {
            get
            {
                TORMEREXFeedbackMode value = (TORMEREXFeedbackMode)GetPropertyInt(Property.Device.FeedbackMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.FeedbackMode, (int)value);
            }
        }

        /// <summary>
        /// Indicates the status of powersaving mode of the device.
        /// </summary>
        public TORMEREXPowerMode PowerSaveMode
        {
            get
            {
                TORMEREXPowerMode value = (TORMEREXPowerMode)GetPropertyInt(Property.Device.PowerSaveMode);
                return value;
            }
            set
            {
                SetProperty(Property.Device.PowerSaveMode, (int)value);
            }
        }

        /// <summary>
        /// Indicates the internal battery status (value between 0-100%)
        /// </summary>
        public int BatteryStatus
        {
            get
            {
                int value = GetPropertyInt(Property.Device.BatteryStatus);
                return value;
            }
        }

        /// <summary>
        /// Indicated the charging status of the device battery
        /// </summary>
        public TORMEREXChargingStatus ChargingStatus
        {
            get
            {
                TORMEREXChargingStatus value = (TORMEREXChargingStatus)GetPropertyInt(Property.Device.ChargingStatus);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of displays supported by device
        /// </summary>
        public int NumberOfDisplays
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfDisplays);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of buzzers supported by device
        /// </summary>
        public int NumberOfBuzzers
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfBuzzers);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of leds supported by device
        /// </summary>
        public int NumberOfLeds
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfLEDs);
                return value;

            }
        }

        /// <summary>
        /// Indicates the number of barcode reader supported by device
        /// </summary>
        public int NumberOfBcrs
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfBarcodes);
                return value;
            }
        }

        /// <summary>
        /// Value in milliseconds which defines the update interval of the proximity and brightness values
        /// </summary>
        public int ProximityInterval
        {
            get
            {
                int value = GetPropertyInt(Property.Device.ProxInterval);
                return value;
            }
            set
            {
                SetProperty(Property.Device.ProxInterval, value);
            }
        }

        /// <summary>
        /// Indicates the number of magnetic stripe reader supported by device
        /// </summary>
        public int NumberOfMsrs
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfMsrs);
                return value;
            }
        }

                /// <summary>
        /// Indicates the number of OCR reader supported by device
        /// </summary>
        public int NumberOfOcrs
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfOcrs);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of Bluetooth supported by device
        /// </summary>
        public int NumberOfBluetooths
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfBluetooths);
                return value;
            }
        }

        /// <summary>
        /// Session id of device
        /// </summary>
        public string SessionId
        {
            get
            {
                string value = GetPropertyString(Property.Device.SessionId);
                return value;
            }
            set
            {
                SetProperty(Property.Device.SessionId, value);
            }
        }

        /// <summary>
        /// Indicates the number of Image reader supported by device
        /// </summary>
        public int NumberOfImagers
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfImagers);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of on-board clocks supported by device.
        /// </summary>
        public int NumberOfClocks
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfClocks);
                return value;
            }
        }

        /// <summary>
        /// Indicates the number of feeder supported by device
        /// </summary>
        public int NumberOfFeeders
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumberOfFeeders);
                return value;
            }
        }

        /// <summary>
        /// Holds a device-specific set of bit flags describing document status
        /// </summary>
        public TORMEREXDocumentStatusFlag DocumentStatus
        {
            get
            {
                TORMEREXDocumentStatusFlag value = (TORMEREXDocumentStatusFlag)GetPropertyInt(Property.Device.DocumentStatus);
                return value;
            }
        }

        /// <summary>
        /// Indicates if the device supports license storing.
        /// </summary>
        public bool HasLicenseStore
        {
            get
            {
                int value = GetPropertyInt(Property.Device.HasLicenseStore);
                // Any nonzero value counts as true.
                return value != 0;
            }
        }

        /// <summary>
        /// Shows which flags are set in the reset status
        /// </summary>
        public TORMEREXResetFlags ResetFlags
        {
            get
            {
                int value = GetPropertyInt(Property.Device.ResetFlags);
                return ((TORMEREXResetFlags)value);
            }
            set
            {
                SetProperty(Property.Device.ResetFlags, (int)value);
            }
        }

        /// <summary>
        /// Power Supply Flags
        /// </summary>
        public TORMEREXPowerSupplyFlags PowerSupplyFlags
        {
            get
            {
                TORMEREXPowerSupplyFlags value = (TORMEREXPowerSupplyFlags)GetPropertyInt(Property.Device.PowerSupply);
                return value;
            }
        }

        /// <summary>
        /// Enumerates all stored licenses.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, string>> Licenses
        {
            // An iterator, so the license store is opened only when enumeration starts. It is kept
            // open until the loop ends or the enumerator is disposed.
            get
            {
                using (LicenseStore licenseStore = new LicenseStore(this))
                {
                    foreach (KeyValuePair<Guid, string> license in licenseStore.BulkLicenses)
                    {
                        yield return license;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves a base64 encoded bulk license with a specified GUID.
        /// </summary>
        /// <param name="guid">GUID of the license</param>
        /// <returns>Base64 encoded bulk license</returns>
        public string RetrieveBulkLicense(Guid guid)
        {
            using (LicenseStore licenseStore = new LicenseStore(this))
            {
                using (LicenseData licenseData = new LicenseData())
                {
                    licenseStore.RetrieveBulk(guid, licenseData);
                    return licenseData.Bulk;
                }
            }
        }

        /// <summary>
        /// Stores a base64 encoded signed license into the device storage.
        /// </summary>
        /// <param name="license">Base64 encoded signed license</param>
        public void StoreSignedLicense(string license)
        {
            using (LicenseStore licenseStore = new LicenseStore(this))
            {
                using (LicenseData licenseData = new LicenseData())
                {
                    licenseData.Signed = license;
                    licenseStore.StoreSigned(licenseData);
                }
            }
        }

        /// <summary>
        /// Deletes a license with the specified GUID.
        /// </summary>
        /// <param name="guid">GUID of the license to be deleted</param>
        public void DeleteLicense(Guid guid)
        {
            using (LicenseStore licenseStore = new LicenseStore(this))
            {
                licenseStore.Delete(guid);
            }
        }


        /// <summary>
        /// Indicates the number of RFID reader supported by device
        /// </summary>
        public int NumRfidReaders
        {
            get
            {
                int value = GetPropertyInt(Property.Device.NumRfidReaders);
                return value;
            }
        }

        /// <summary>
        /// Toggles the Ethernet adapter power
        /// </summary>
        public bool LanEnabled
        {
            get
            {
                return GetPropertyBool(Property.Device.LanEnabled);
            }
            set
            {
                SetProperty(Property.Device.LanEnabled, value);
            }
        }

        /// <summary>
        /// The mac address as EUI-48 string	
        /// </summary>
        public string MacAddress
        {
            get
            {
                return GetPropertyString(Property.Device.MacAddress);
            }
        }

        /// <summary>
        /// Contains the file path of the ePass file which is used to book passengers automatically
        /// </summary>
        public string BpvAirport
        {
            get
            {
                return GetPropertyString(Property.Device.BpvAirport);
            }
            set
            {
                SetProperty(Property.Device.BpvAirport, value);
            }
        }

        /// <summary>
        /// Shows if device support automatic booking of passenger.
        /// </summary>
        public bool BpvSupported
        {
            get
            {
                return GetPropertyBool(Property.Device.BpvSupported);
            }
        }

        /// <summary>
        /// Shows if the device can process mobile driving licenses.
        /// </summary>
        public bool MdlSupported
        {
            get
            {
                return GetPropertyBool(Property.Device.MdlSupported);
            }
        }

        /// <summary>
        /// Shows if the reset button is pressed or not.
        /// </summary>
        public bool IsResetPressed
        {
            get
            {
                return GetPropertyBool(Property.Device.IsResetPressed);
            }
        }

        public DateTimeOffset RealtimeClock
        {
            get
            {
                var clock = GetPropertyString(Property.Device.RealtimeClock);
                // Parsed with the current culture's rules. A string that does not parse throws
                // FormatException.
                return DateTimeOffset.Parse(clock);
            }
            set
            {
                // Written in the round-trip "o" format so the offset and fractional seconds are
                // kept.
                SetProperty(Property.Device.RealtimeClock, value.ToString("o"));
            }
        }
        #endregion

        #endregion

        internal Thread EventThread
        {
            get
            {
                return _eventThread;
            }
        }

        /// <summary>
        /// Read by the event thread and written by subscription accessors on other threads, so
        /// access goes through a lock. Read-modify-write with |= or ^= is two separate locked steps
        /// and is not atomic.
        /// </summary>
        internal Event EventFilter
        {
            get
            {
                Event value;
                lock (_lockEventFilter)
                {
                    value = _eventFilter;
                }
                return value;
            }
            set
            {
                lock (_lockEventFilter)
                {
                    _eventFilter = value;
                }
            }
        }

        /// <summary>
        /// Static so the single delegate in progressFunc never goes away while native code holds
        /// it. The actual user handler is recovered from the GCHandle passed as context. Exceptions
        /// from the handler are swallowed so they never unwind into native code.
        /// </summary>
        private static void progressCallback(int currentStep, int numSteps, string currentTask, IntPtr pContext)
        {
            try
            {
                GCHandle handle = (GCHandle)pContext;
                ProgressHandler handler = handle.Target as ProgressHandler;
                if (handler != null)
                    handler(currentStep, numSteps, currentTask);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the dedicated event thread until Dispose sets shutdown. Each pass waits for the
        /// events named by the current EventFilter, so a subscription added or removed between
        /// passes takes effect on the next wait. Handlers are raised on this thread, not on the
        /// caller's thread.
        /// </summary>
        private void pollEvents()
        {
            while (!shutdown)
            {
                // Every exception in a pass, including ones thrown by user handlers or by
                // ThrowIfFail, is swallowed so the loop keeps polling. A failing handler therefore
                // never stops later events from being delivered.
                try
                {
                    // A zero return means no event arrived within the wait timeout, so the loop
                    // just checks shutdown again. Any other value is treated as a set of Event
                    // flags, and several flags can arrive in one pass.
                    int returnValue = DDevApiNative.TORMEREXWaitForEvent(Handle, (int)EventFilter, Helper.TIMEOUT_WAIT_FOR_EVENT, IntPtr.Zero);
                    if (returnValue == 0)
                        continue;
                    Event events = (Event)returnValue;

                    if ((events & Event.DeviceArrival) == Event.DeviceArrival)
                    {
                        if (_deviceStatusChangedEvent != null)
                            _deviceStatusChangedEvent(this, new TORMEREXDeviceAttachStatusEventArgs(Handle, true));
                    }

                    if ((events & Event.DeviceRemoval) == Event.DeviceRemoval)
                    {
                        if (_deviceStatusChangedEvent != null)
                            _deviceStatusChangedEvent(this, new TORMEREXDeviceAttachStatusEventArgs(Handle, false));
                    }


                    if ((events & Event.DeviceDocumentStatusChanged) == Event.DeviceDocumentStatusChanged)
                    {
                        // DocumentStatus is read again as a property here, so the args carry the
                        // status at handling time.
                        if (_docStatusChangedEvent != null)
                            _docStatusChangedEvent(this, new TORMEREXDocumentStatusChangedEventArgs(Handle, DocumentStatus));
                    }

                    if ((events & Event.DevicePowerModeChanged) == Event.DevicePowerModeChanged)
                    {
                        if (_powerModeChangedEvent != null)
                            _powerModeChangedEvent(this, new TORMEREXPowerModeChangedEventArgs(Handle, PowerSaveMode));
                    }

                    if ((events & Event.DeviceBarcode) == Event.DeviceBarcode)
                    {
                        // The reader component is created only when the first handler subscribes
                        // and the device reports at least one reader. If there is no reader, the
                        // flag is ignored here.
                        // The component is read once: the last handler may leave on another thread
                        // and drop it while the queue is drained.
                        TORMEREXBcr barcodeComponent = _barcodeComponent;
                        if ((_barcodeEvent != null) && (barcodeComponent != null))
                        {
                            using (BarcodeData barcodeData = new BarcodeData())
                            {
                                // Drains everything queued in the reader before returning, so one
                                // barcode event flag can deliver several barcode events. The same
                                // BarcodeData instance is reused for each read, so handlers get
                                // only the values copied into the event args.
                                while (barcodeComponent.ReadBcr(barcodeData))
                                {
                                    // Checked again inside the loop because a subscriber may
                                    // detach while the queue is being drained.
                                    if (_barcodeEvent != null)
                                        _barcodeEvent(this, new TORMEREXBarcodeEventArgs(barcodeData.Index, Handle, barcodeData.Content, barcodeData.TimestampHigh, barcodeData.TimestampLow, barcodeData.ImagePage));
                                }
                            }
                        }
                    }

                    if ((events & Event.DeviceMsr) == Event.DeviceMsr)
                    {
                        Msr msrComponent = _msrComponent;
                        if ((_msrEvent != null) && (msrComponent != null))
                        {
                            using (MsrData msrData = new MsrData())
                            {
                                while (msrComponent.ReadMsr(msrData))
                                {
                                    if (_msrEvent != null)
                                        _msrEvent(this, new TORMEREXMsrEventArgs(msrData.Index, Handle, msrData.Content, msrData.TimestampHigh, msrData.TimestampLow));
                                }
                            }
                        }
                    }

                    if ((events & Event.DeviceOcr) == Event.DeviceOcr)
                    {
                        Ocr ocrComponent = _ocrComponent;
                        if ((_ocrEvent != null) && (ocrComponent != null))
                        {
                            using (OcrData ocrData = new OcrData())
                            {
                                while (ocrComponent.ReadOcr(ocrData))
                                {
                                    if (_ocrEvent != null)
                                    {
                                        Rectangle roi = new Rectangle();
                                        // A negative width or height leaves the empty default
                                        // Rectangle as the region of interest. Zero sizes are
                                        // passed through as a zero-sized rectangle at the reported
                                        // position.
                                        if ((ocrData.RoiWidth >= 0) && ((ocrData.RoiHeight >= 0)))
                                        {
                                            roi = new Rectangle(ocrData.RoiLeft, ocrData.RoiTop, ocrData.RoiWidth, ocrData.RoiHeight);
                                        }
                                        _ocrEvent(this, new TORMEREXOcrEventArgs(ocrData.Index, Handle, ocrData.Content, ocrData.TimestampHigh, ocrData.TimestampLow, ocrData.ImagePage, roi));
                                    }
                                }
                            }
                        }
                    }

                    if ((events & Event.DeviceImageAvailable) == Event.DeviceImageAvailable)
                    {
                        // The imager component exists only after Connect on a device with at least
                        // one imager, and Disconnect removes it. Image events that arrive outside
                        // that window are dropped.
                        if ((_imageAvailableEvent != null) && (_imagerComponent != null))
                        {
                            using (ScanImage scanImage = new ScanImage())
                            {
                                while (_imagerComponent.GetImage(scanImage))
                                {
                                    if (_imageAvailableEvent != null)
                                        _imageAvailableEvent(this, new TORMEREXImageAvailableEventArgs(Handle, new TORMEREXScanImageData(scanImage)));
                                }
                            }
                        }
                    }
                    if ((events & Event.DeviceImageRequestDone) == Event.DeviceImageRequestDone)
                    {
                        if (_imageRequestDoneEvent != null)
                        {
                            _imageRequestDoneEvent(this, new TORMEREXImageRequestDoneEventArgs(Handle));
                        }
                    }

                    if ((events & Event.DeviceProximity) == Event.DeviceProximity)
                    {
                        if (_proximityEvent != null)
                        {
                            // Proximity and brightness are read as properties when the event is
                            // handled, so they give the values at that moment, not a snapshot
                            // taken when the event was raised.
                            int proximity = GetPropertyInt(Property.Device.ProxProximity);
                            int brightness = GetPropertyInt(Property.Device.ProxBrightness);
                            _proximityEvent(this, new TORMEREXProximityEventArgs(Handle, proximity, brightness));
                        }
                    }

                    if ((events & Event.DeviceSerialStreamReceiveData) == Event.DeviceSerialStreamReceiveData)
                    {
                        // A new serial event has occured, check if there is any new data to read
                        while (true)
                        {
                            // A timeout of 0 makes this poll return right away instead of
                            // blocking.
                            int readResult = DDevApiNative.TORMEREXReceiveFromSerialStreamPollNext(Handle, out int streamID, out int streamLen, 0);
                            Helper.ThrowIfFail(readResult);

                            // Stop looping when there is no data left
                            if (streamID < 0 || streamLen <= 0)
                                break;

                            // Read all data from the returned stream
                            byte[] data = new byte[streamLen];
                            readResult = DDevApiNative.TORMEREXReceiveFromSerialStreamGetData(Handle, streamID, data, streamLen);
                            Helper.ThrowIfFail(readResult);

                            // Fire event with all relevant data
                            if (_serialStreamReceiveEvent != null)
                            {
                                Console.WriteLine(Encoding.UTF8.GetString(data));
                                _serialStreamReceiveEvent(this, new TORMEREXSerialStreamReceiveEventArgs(streamID, data));
                            }
                        }
                    }
                 }
                 catch(Exception)
                 {
                 }
            }
        }

        /// <summary>
        /// Locked so the event thread sees the value written by Dispose on another thread.
        /// </summary>
        private bool shutdown
        {
            get
            {
                bool value;
                lock (_lockShutdown)
                {
                    value = _shutdown;
                }
                return value;
            }
            set
            {
                lock (_lockShutdown)
                {
                    _shutdown = value;
                }
            }
        }
    }
}
