/*
 * Loads the vendor's native device library from copies embedded in this assembly and exposes its C
 * entry points to the managed wrapper classes. The static constructor runs loadDll before any
 * extern method can be called. loadDll picks a temp folder keyed by process bitness and assembly
 * version, then unpacks four dependency DLLs and finally DDevApi.dll itself. For each DLL,
 * unpackAndLoadDll hashes the embedded resource with SHA-256, writes it to disk, hashes the
 * written file, and calls LoadLibrary only when the two digests match. Because the DllImport
 * declarations name only DDevApi.dll, they bind to the module already loaded from that folder. The
 * callback delegates at the end describe the stdcall function pointers the native enumeration,
 * progress and debug calls expect.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace Calrefen.TORMEREX
{
   /// <summary>
   /// Internal C# representation of all the native DDevApi.dll methods and support methods
   /// </summary>
   internal class DDevApiNative
   {
     /// <summary>
     /// Name of the DDevApi.dll
     /// </summary>
     private const string __NATIVE_DLL_NAME__ = "DDevApi.dll";
     /// <summary>
     /// Name of the DDevApi module, used for the for the dynamic loading of the DDevApi.dll
     /// </summary>
     private const string __NATIVE_MODULE_NAME__ = "DDevApi";

     /// <summary>
     /// Loads the specified module into the address space of the calling process.
     /// </summary>
     /// <param name="lpLibFileName">The name of the module.</param>
     /// <returns>Returns a handle to the module or <see cref="IntPtr.Zero"/> in case of an error.</returns>
     [DllImport("kernel32", CharSet = CharSet.Unicode)]
     private static extern IntPtr LoadLibrary(string lpLibFileName);

     /// <summary>
     /// Starts an enum over all connected Calrefen devices.
     /// </summary>
     /// <param name="enumDeviceCallback">Pointer to callback, which is called for each device.</param>
     /// <param name="context">Caller context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXEnumDevices(TORMEREXEnumDeviceFunc enumDeviceCallback,
                                               IntPtr context);

     /// <summary>
     /// Creates a device handle to the device with the given device path.
     /// </summary>
     /// <param name="devicePath">Path to device identification string.</param>
     /// <param name="flags">Creation flags.</param>
     /// <returns>Returns the requested device handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDeviceHandle(string devicePath,
                                                         Int32 flags);

     /// <summary>
     /// Connects to the given device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXConnect(IntPtr hDevice);

     /// <summary>
     /// Disconnects from the given device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXDisconnect(IntPtr hDevice);

     /// <summary>
     /// Checks if the given device is connected.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <returns>Returns TORMEREX_TRUE if still connected; TORMEREX_FALSE if disconnected; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXIsConnected(IntPtr hDevice);

     /// <summary>
     /// Checks if the given device is still attached.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <returns>Returns TORMEREX_TRUE if still attached; TORMEREX_FALSE if detached; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXIsAttached(IntPtr hDevice);

     /// <summary>
     /// Resets the given device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReset(IntPtr hDevice);

     /// <summary>
     /// Starts an enum over all file names saved on the given device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="enumFilesCallback">Pointer to callback, which is called for each filename.</param>
     /// <param name="pContext">Caller context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXEnumFiles(IntPtr hDevice,
                                             TORMEREXEnumFilesFunc enumFilesCallback,
                                             IntPtr pContext);

     /// <summary>
     /// Creates a device control handle.
     /// </summary>
     /// <returns>Returns the requested device control handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDeviceControlHandle();

     /// <summary>
     /// Executes a device control command to the given device and blocks until finished. Also triggers the progress callback with given context.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="hDeviceControl"> Handle to device control object.</param>
     /// <param name="progressCallback"> Pointer to callback, which receives progress information.</param>
     /// <param name="pContext"> User context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXExecuteDeviceControl(IntPtr hDevice,
                                                        IntPtr hDeviceControl,
                                                        TORMEREXProgressFunc progressCallback,
                                                        IntPtr pContext);

     /// <summary>
     /// Creates a file handle set with the content of the file on the device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="filename">Name of file to read.</param>
     /// <returns>Returns the requested file handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateFileHandle(IntPtr hDevice,
                                                       [MarshalAs(UnmanagedType.LPStr)] string filename);

     /// <summary>
     /// Creates a software stream update handle for firmware update.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="flags">Data flags.</param>
     /// <param name="totalSize">Size in bytes of update in total; sum of all written bytes.</param>
     /// <param name="blockSize">Internal used for writing only.</param>
     /// <returns>Returns the requested stream update handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateStreamUpdateHandle(IntPtr hDevice,
                                                               TORMEREXDeviceDataFlag flags,
                                                               Int64 totalSize,
                                                               Int64 blockSize);

     /// <summary>
     /// Writes a data block to the stream update handle in chunks of given size. Blocks until finished.
     /// </summary>
     /// <param name="hStreamUpdate"> Handle to stream update object.</param>
     /// <param name="data"> Data byte array: used for writing.</param>
     /// <param name="size"> Size in bytes of the given data buffer: has to consistent in size with available data.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXStreamUpdateWrite(IntPtr hStreamUpdate,
                                                     [In] byte[] data,
                                                     Int64 size);

     /// <summary>
     /// Creates a device data handle for multiple streams update filling.
     /// </summary>
     /// <returns>Returns the requested device data handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDeviceDataHandle();

     /// <summary>
     /// Updates the device with content of device data handle. Blocks until finished and also triggers the progress callback with given context.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="hDeviceData"> Device data handle, which contains all data written to handle.</param>
     /// <param name="progressCallback"> Pointer to callback, which receives progress information.</param>
     /// <param name="pContext"> User context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXUpdateDeviceData(IntPtr hDevice,
                                                    IntPtr hDeviceData,
                                                    TORMEREXProgressFunc progressCallback,
                                                    IntPtr pContext);

     /// <summary>
     /// Retrieves device parts to device data handle. Blocks until finished and also triggers the progress callback with given context.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="hDeviceData"> Device data handle, which contains all data written to handle.</param>
     /// <param name="progressCallback"> Pointer to callback, which receives progress information.</param>
     /// <param name="pContext"> User context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXRetrieveDeviceData(IntPtr hDevice,
                                                      IntPtr hDeviceData,
                                                      TORMEREXProgressFunc progressCallback,
                                                      IntPtr pContext);

     /// <summary>
     /// Executes self calibration. Blocks until finished and also triggers the progress callback with given context. 
     /// Result data has to be destroyed manually with <see cref="TORMEREXDestroyHandle(IntPtr)"/> to avoid memory leakage.
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <param name="hDeviceData">Handle of recieved calibration data.</param>
     /// <param name="progressCallback">Object with callback function which should be called to get progress notification. May be <c>null</c>.</param>
     /// <param name="pContext">Optional context object which is passed directly to callback function.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSelfCalibration(IntPtr hDevice,
                                                   IntPtr hDeviceData,
                                                   TORMEREXProgressFunc progressCallback,
                                                   IntPtr pContext);

     /// <summary>
     /// Retrieves a list of all available keys of nvram slot from device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="nvramId"> Identifier of persitent storage area to retrieve keys from.</param>
     /// <param name="pKeyId"> Pointer to list of all available keys: if NULL only the size is calculated.</param>
     /// <param name="pKeyIdSize">Number of bytes for keys: must be at least the size returned by TORMEREXGetNvramKeysSize(...).</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetNvramKeys(IntPtr hDevice,
                                                TORMEREXNvramId nvramId,
                                                [Out] Int32[] pKeyId,
                                                ref Int32 pKeyIdSize);


     /// <summary>
     /// Retrieves the amount of bytes needed to store a list of all available keys from device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="nvramId"> Identifier of persitent storage area to retrieve keys from.</param>
     /// <param name="pKeyIdSize">Pointer to number of bytes needed for nvram keys.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetNvramKeysSize(IntPtr hDevice,
                                                    TORMEREXNvramId nvramId,
                                                    out Int32 pKeyIdSize);

     /// <summary>
     /// Sets the value of a specified nvram slot in device.
     /// </summary>
     /// <param name="hObject">Handle to device.</param>
     /// <param name="nvramId"> Identifier of persitent storage area.</param>
     /// <param name="keyId">Identifier of key of the property</param>
     /// <param name="pPropVal">Pointer to data value.</param>
     /// <param name="dataSize">Number of bytes to be written.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetNvramData(IntPtr hObject,
                                                Int32 nvramId,
                                                Int32 keyId,
                                                IntPtr pPropVal, 
                                                Int32 dataSize);


     /// <summary>
     /// Retrieves the value of a specified nvram slot from the device.
     /// </summary>
     /// <param name="hObject">Handle to device.</param>
     /// <param name="nvramId"> Identifier of persitent storage area.</param>
     /// <param name="keyId">Identifier of key of the property</param>
     /// <param name="pPropVal">Pointer to data value or NULL if buffer size is equal to 0.</param>
     /// <param name="pDataSize">Pointer to number of bytes to be read. Set to 0 to receive the amount of bytes stored in nvram under specified key.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetNvramData(IntPtr hObject,
                                                Int32 nvramId,
                                                Int32 keyId,
                                                IntPtr pPropVal,
                                                out Int32 pDataSize);

     /// <summary>
     /// Retrieves the amount of bytes needed to store a specified nvram slot with the device value.
     /// </summary>
     /// <param name="hObject">Handle to device.</param>
     /// <param name="nvramId"> Identifier of persitent storage area.</param>
     /// <param name="keyId">Identifier of key of the property</param>
     /// <param name="pDataSize">Pointer to number of bytes needed for nvram data.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>

     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetNvramDataSize(IntPtr hObject,
                                                    Int32 nvramId,
                                                    Int32 keyId,  
                                                    out Int32 pDataSize);

     /// <summary>
     /// Scans all supported algorithms to detect an inserted document.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="pCallback"> Pointer to callback function, which is called for each strategy.</param>
     /// <param name="pContext"> User context for callback, which is passed directly.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXEnumDocumentDetectionStrategies(IntPtr hDevice,
                                                                   TORMEREXEnumDocumentDetectionStrategiesFunc pCallback,
                                                                   IntPtr pContext);

     /// <summary>
     /// Gets the document detection setting of the device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="hSettings"> Handle to a settings object, which will be filled from the device.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetDocDetectionSettings(IntPtr hDevice,
                                                           IntPtr hSettings);

     /// <summary>
     /// Sets the document detection setting of the device.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="hSettings"> Handle to a settings object, which will stored to the device.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetDocDetectionSettings(IntPtr hDevice,
                                                           IntPtr hSettings);

     /// <summary>
     /// Creates a BCR handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of bcr which should be created.</param>
     /// <returns>Returns the requested bcr handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateBcrHandle(IntPtr hDevice,
                                                      Int32 index);

     /// <summary>
     /// Creates a BCR data handle.
     /// </summary>
     /// <returns>Returns the requested bcr data handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateBcrDataHandle();

     /// <summary>
     /// Reads bcr data from the device and stores the result to the given bcr data handle.
     /// </summary>
     /// <param name="hBcr"> Handle to bcr object.</param>
     /// <param name="hBcrData"> Bcr data handle which will be filled after reading bcr.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReadBcr(IntPtr hBcr,
                                           IntPtr hBcrData);

     /// <summary>
     /// Creates a MSR handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of msr which should be created.</param>
     /// <returns>Returns the requested msr handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateMsrHandle(IntPtr hDevice,
                                                      Int32 index);

     /// <summary>
     /// Creates a MSR data handle.
     /// </summary>
     /// <returns>Returns the requested msr data handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateMsrDataHandle();

     /// <summary>
     /// Reads msr data from the device and stores the result to the given msr data handle.
     /// </summary>
     /// <param name="hMsr"> Handle to msr object.</param>
     /// <param name="hMsrData"> MSR data handle which will be filled after reading msr.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReadMsr(IntPtr hMsr,
                                           IntPtr hMsrData);

     /// <summary>
     /// Creates a OCR handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of ocr which should be created.</param>
     /// <returns>Returns the requested ocr handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateOcrHandle(IntPtr hDevice,
                                                      Int32 index);

     /// <summary>
     /// Creates a OCR data handle.
     /// </summary>
     /// <returns>Returns the requested OCR data handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateOcrDataHandle();

     /// <summary>
     /// Reads OCR data from the device and stores the result to the given OCR data handle.
     /// </summary>
     /// <param name="hMsr"> Handle to OCR object.</param>
     /// <param name="hMsrData"> OCR data handle which will be filled after reading OCR.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReadOcr(IntPtr hMsr,
                                           IntPtr hMsrData);

     /// <summary>
     /// Creates a buzzer handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of buzzer which should be created.</param>
     /// <returns>Returns the requested buzzer handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateBuzzerHandle(IntPtr hDevice,
                                                         Int32 index);

     /// <summary>
     /// Uses the buzzer with the predefined duration.
     /// </summary>
     /// <param name="hBuzzer"> Handle to buzzer object.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXUseBuzzer(IntPtr hBuzzer);

     /// <summary>
     /// Creates a led handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of led which should be created.</param>
     /// <returns>Returns the requested led handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateLedHandle(IntPtr hDevice,
                                                      Int32 index);
     /// <summary>
     /// Uses the led with the predefined blink duration and color.
     /// </summary>
     /// <param name="hLed"> Handle to led object.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXUseLed(IntPtr hLed);

     /// <summary>
     /// Creates a LCD display handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of display which should be created.</param>
     /// <returns>Returns the requested display handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDisplayHandle(IntPtr hDevice,
                                                          Int32 index);

     /// <summary>
     /// Use the LCD display with the selected properties.
     /// </summary>
     /// <param name="hDisplay"> Handle to display object.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXUseDisplay(IntPtr hDisplay);

     /// <summary>
     /// Create a display image handle.
     /// </summary>
     /// <returns>Returns the requested display image handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDisplayImageHandle();

     /// <summary>
     /// Store a images to the device memory. Transmit image data at entire.
     /// Refresh display is done automatically.
     /// </summary>
     /// <param name="hDisplay"> Handle to display object.</param>
     /// <param name="hDisplayImage"> Display image handle to specific display.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXStoreDisplayImage(IntPtr hDisplay,
                                                     IntPtr hDisplayImage);

     /// <summary>
     /// Clear display images by filling it with default color.
     /// </summary>
     /// <param name="hDisplay"> Handle to display object.</param>
     /// <param name="hDisplayImage"> Display image handle to specific display.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXClearDisplayImage(IntPtr hDisplay,
                                                     IntPtr hDisplayImage);

     /// <summary>
     /// Creates a image sensor handle.
     /// </summary>
     /// <param name="hDevice"> Handle to device.</param>
     /// <param name="index"> Zero-based index of imager which should be created.</param>
     /// <returns>Returns the requested imager handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateImagerHandle(IntPtr hDevice,
                                                         Int32 index);

     /// <summary>
     /// Creates an image request handle.
     /// </summary>
     /// <returns>Returns the requested image request handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateImageRequestHandle();

     /// <summary>
     /// Creates a scan image handle with the pixel data set by brightness check functions.
     /// </summary>
     /// <returns>Returns a handle to the object; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateScanImageHandle();

     /// <summary>
     /// Prepares an image request.
     /// </summary>
     /// <param name="hImager"> Handle to imager.</param>
     /// <param name="lightSource"> Zero-based illumination to use with this scan.</param>
     /// <param name="hImageRequest"> Handle to image request.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXPrepareImageRequest(IntPtr hImager,
                                                       Int32 lightSource,
                                                       IntPtr hImageRequest);

     /// <summary>
     /// Executes an image request.
     /// </summary>
     /// <param name="hImager"> Handle to imager.</param>
     /// <param name="scanAction">Zero-based action to execute.</param>
     /// <param name="tag">Saved tag data.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; TORMEREX_NEEDS_RESCAN on success and scan result could be further improved; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXExecuteImageRequest(IntPtr hImager,
                                                       Int32 scanAction,
                                                       string tag);

     /// <summary>
     /// Gets an image of the specified type.
     /// </summary>
     /// <param name="hImager"> Handle to imager.</param>
     /// <param name="hScanImage"> Handle to scan image.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetImage(IntPtr hImager,
                                            IntPtr hScanImage);

     /// <summary>
     /// Sends a byte stream through the "Serial Stream API" device interface. 
     /// WARNING: Never use the Serial Port which is used by the device driver! 
     /// This could cause system instabilities or a damaged sustem!
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <param name="streamID">ID of the serial stream.</param>
     /// <param name="data">The bytes to be sent.</param>
     /// <param name="size">The number of bytes to be sent.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSendToSerialStream(IntPtr hDevice,
                                                      int streamID,
                                                      [In]byte[] data,
                                                      Int32 size);
     /// <summary>
     /// Gets a byte stream through the "Serial Stream API" device interface. 
     /// WARNING: Never use the Serial Port which is used by the device driver! 
     /// This could cause system instabilities or a damaged sustem!
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <param name="streamID">ID of the serial stream; has to be the same ID of <see cref="TORMEREXReceiveFromSerialStreamPollNext(IntPtr, out int, out int, int)"/>.</param>
     /// <param name="data">The received bytes; have to be at the same amount of <see cref="TORMEREXReceiveFromSerialStreamPollNext(IntPtr, out int, out int, int)"/>.</param>
     /// <param name="size">The number of bytes to be received; have to be  at least the same amount of <see cref="TORMEREXReceiveFromSerialStreamPollNext(IntPtr, out int, out int, int)"/>.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReceiveFromSerialStreamGetData(IntPtr hDevice,
                                                                  int streamID,
                                                                  [In]byte[] data,
                                                                  Int32 size);
     /// <summary>
     /// Polls the "Serial Stream API" device interface for the next received byte stream.
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <param name="streamID">ID of the serial stream with pending data.</param>
     /// <param name="size">The number of bytes pending.</param>
     /// <param name="timeout">Timeout for polling.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXReceiveFromSerialStreamPollNext(IntPtr hDevice,
                                                                   out int streamID,
                                                                   out int size,
                                                                   int timeout);

     /// <summary>
     /// Creates a license store handle.
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <returns>Returns the requested license store handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateLicenseStoreHandle(IntPtr hDevice);

     /// <summary>
     /// Creates a license data handle.
     /// </summary>
     /// <returns>Returns the requested license data handle on success; otherwise IntPtr.Zero.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateLicenseDataHandle();

     /// <summary>
     /// Gets a license guid string by its index.
     /// </summary>
     /// <param name="hLicenseStore">Handle to license store.</param>
     /// <param name="index">Index of attribute.</param>
     /// <param name="pGuid">Caller provided buffer used to get UTF-8 string name and size of requested license guid.</param>
     /// <param name="pGuidLength">Caller provided buffer size and returns number of bytes that were written.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetGuidOfLicense(IntPtr hLicenseStore,
                                                    Int32 index,
                                                    [MarshalAs(UnmanagedType.LPStr)] StringBuilder pGuid,
                                                    ref Int32 pGuidLength);

     /// <summary>
     /// Stores a certificate-signed license to the specified store.
     /// </summary>
     /// <param name="hLicenseStore">Handle to license store.</param>
     /// <param name="hLicenseData">Handle to trusted license data. Content could be verified with IsLicenseTrusted before storing.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXStoreSignedLicense(IntPtr hLicenseStore,
                                                      IntPtr hLicenseData);
     /// <summary>
     /// Retrieves a bulk license from the store and fills requested license handle.
     /// </summary>
     /// <param name="hLicenseStore">Handle to license store.</param>
     /// <param name="guid">Guid string of the requested license.</param>
     /// <param name="hLicenseData">Handle to license data to be filled. Can be used to verify the signed license data with IsLicenseTrusted.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXRetrieveBulkLicense(IntPtr hLicenseStore,
                                                       [MarshalAs(UnmanagedType.LPStr)] string guid,
                                                       IntPtr hLicenseData);

     /// <summary>
     /// Deletes a license from the store.
     /// </summary>
     /// <param name="hLicenseStore">Handle to license store.</param>
     /// <param name="guid">Guid string of the requested license.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXDeleteLicense(IntPtr hLicenseStore,
                                                 [MarshalAs(UnmanagedType.LPStr)] string guid);

     /// <summary>
     /// Creates a settings handle for document detection. 
     /// It can be used to store a custom document detection strategy in the device.
     /// </summary>
     /// <returns>Returns the requested settings handle or a null pointer in case of error.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXCreateDocumentDetectionSettingsHandle();

     /// <summary>
     /// Initializes applications.
     /// </summary>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns> 
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXInitialize();

     /// <summary>
     /// Terminates application.
     /// </summary>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXTerminate();


     /// <summary>
     /// Destroys any DDevApi object.
     /// </summary>
     /// <param name="hObject">Handle to object to be destroyed.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXDestroyHandle(IntPtr hObject);

     /// <summary>
     /// Sets last error of device. In case of error, the operating system error state will be also set.
     /// </summary>
     /// <param name="result">Result value to save as last error</param>
     /// <returns>Returns TORMEREX_NO_ERROR.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetLastError(int result);


     /// <summary>
     /// Returns last error of device calls. In case of error, the operating system error state will be also set.
     /// </summary>
     /// <returns>Returns last error or TORMEREX_NO_ERROR on success.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetLastError();

     /// <summary>
     /// Gets a string describing last error.
     /// </summary>
     /// <returns>Gets pointer to description of last error.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern IntPtr TORMEREXGetErrorDescription(int result);


     /// <summary>
     /// Sets an integer property.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="propVal">Property value.</param>
     /// <returns> Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetPropertyInt(IntPtr hObject,
                                                  int propId,
                                                  int propVal);

     /// <summary>
     /// Sets a double floating point property.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="propVal">Property value.</param>
     /// <returns> Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetPropertyDouble(IntPtr hObject,
                                                     int propId,
                                                     double propVal);

     /// <summary>
     /// Sets an utf-8 encoded string property.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="propVal">Property value.</param>
     /// <returns> Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetPropertyString(IntPtr hObject,
                                                     int propId,
                                                     string  propVal);

     /// <summary>
     /// Sets a data property
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="pPropVal">Pointer to data value.</param>
     /// <param name="dataSize">Number of bytes to be written.</param>
     /// <returns> Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXSetPropertyData(IntPtr hObject,
                                                   int propId,
                                                   IntPtr pPropVal,
                                                   int dataSize);

     /// <summary>
     /// Gets an integer property value.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="pPropVal">Pointer to property value.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyInt(IntPtr hObject,
                                                  int propId,
                                                  out int pPropVal);

     /// <summary>
     /// Gets a double floating point property value.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="pPropVal">Pointer to property value.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyDouble(IntPtr hObject,
                                                    int propId,
                                                    out double pPropVal);

     /// <summary>
     /// Gets an utf-8 encoded string property value.
     /// </summary>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyString(IntPtr hObject,
                                                     int propId,
                                                     [MarshalAs(UnmanagedType.LPStr)]StringBuilder pPropVal, 
                                                     out int pStringLen);

     /// <summary>
     /// Gets the number of bytes required to store an NULL-terminated string property.
     /// This returns the number of bytes including the NULL-terminator.
     /// </summary>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.  </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyStringLength(IntPtr hObject,
                                                           int propId,
                                                           out int pStringLen);

     /// <summary>
     /// Gets data property values.
     /// </summary>
     /// <param name="hObject">Handle to object.</param>
     /// <param name="propId">Property identifier.</param>
     /// <param name="buffer">Pointer to property value.</param>
     /// <param name="pDataSize">Pointer to size of allocated buffer in bytes</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyData(IntPtr hObject,
                                                   int propId,
                                                   IntPtr buffer,
                                                   out int pDataSize);

     /// <summary>
     /// Gets the number of bytes required to store a data property.
     /// </summary>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code.  </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXGetPropertyDataSize(IntPtr hObject,
                                                       int propId,
                                                       out int pDataSize);

     /// <summary>
     /// Wait for any event. The timeout is restraint if 0 !
     /// </summary>
     /// <param name="hDevice">Handle to device.</param>
     /// <param name="eventFilter">Filter event bit mask to detect only specific events</param>
     /// <param name="timeout">Timeout in seconds</param>
     /// <param name="hEventInfo">Detected event: Bit mask of one event - if retrieved event was undetectable this will set to 0.</param>
     /// <returns>TORMEREX_NO_ERROR on success; TORMEREX_TIMEOUT on timeout; otherwise TORMEREX_ERROR or another appropriate error code</returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXWaitForEvent (IntPtr hDevice, 
                                                 Int32 eventFilter,
                                                 Int32 timeout,
                                                 IntPtr hEventInfo);

     /// <summary>
     /// Registers a global debug callback, which is called for every debug message.
     /// </summary>
     /// <param name="debugCallback">Pointer to callback, which is called for every debug message.</param>
     /// <param name="pContext">Pointer to caller context, which is passed directly to the callback method.</param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXRegisterDebugCallback(IntPtr debugCallback,
                                                         IntPtr pContext);

     /// <summary>
     /// Un-Registers a global debug callback, which is called for every debug message.
     /// </summary>
     /// <param name="debugCallback">Pointer to callback, previously registered by <see cref="TORMEREXRegisterDebugCallback(IntPtr, IntPtr)"/></param>
     /// <returns>Returns TORMEREX_NO_ERROR on success; otherwise an appropriate error code. </returns>
     [DllImport(__NATIVE_DLL_NAME__)]
     internal static extern int TORMEREXUnregisterDebugCallback(IntPtr debugCallback);

     /// <summary>
     /// The class has an explicit static constructor, so the runtime runs it before the first call
     /// to any static member, including every extern method. Each P/Invoke into DDevApi.dll is
     /// therefore preceded by one run of loadDll per AppDomain. If loadDll throws, callers see a
     /// TypeInitializationException, and the class stays unusable for the rest of the AppDomain.
     /// </summary>
     static DDevApiNative()
     {
       // Running this here rather than leaving it to callers means the native files are on disk
       // and already mapped before the runtime resolves the first DllImport.
       loadDll();
     }

     /// <summary>
     /// This Function unpacks and also loads embedded versions of the DDevApi.dll and also all 
     /// dependend Calrefen vendor DLLs.
     /// </summary>
     /// 
     internal static void loadDll()
     {
        // IntPtr is 8 bytes only in a 64-bit process, so this chooses between the x64 and x86
        // embedded binaries. The native DLLs must match the process bitness, or LoadLibrary fails.
        bool is64 = IntPtr.Size == 8;
        
        // Builds a folder name such as the temp path plus "DDevApi.x64." followed by the four-part
        // assembly version. Different bitness or assembly versions therefore unpack into separate
        // folders, and an x86 and an x64 process, or two builds of this library, never overwrite
        // each other's files. Processes with the same bitness and version share one folder, which
        // is why the write step below tolerates failure.
        string path = Path.Combine(Path.GetTempPath(), "DDevApi."+ (is64?"x64":"x86")+"."+ Assembly.GetExecutingAssembly().GetName().Version.ToString());
        // CreateDirectory also creates missing parent folders. The check only avoids the call once
        // the folder exists from an earlier run.
        if(!Directory.Exists(path))
           Directory.CreateDirectory(path);
        
           
        // Dependencies are written and loaded before DDevApi.dll. When DDevApi.dll is loaded last,
        // the Windows loader can satisfy its imports of these names from modules already in the
        // process instead of searching the default DLL path. Reordering these lines could make the
        // final LoadLibrary fail or pick up a different copy found elsewhere.
        unpackAndLoadDll(path,   "DSB.dll", true);
        unpackAndLoadDll(path,   "FTD3XX.dll", true);
        unpackAndLoadDll(path,   "calrefen_bt.dll", true);
        unpackAndLoadDll(path,   "calrefen_usb.dll", true);
        // DDevApi.dll is loaded by full path last, so the later DllImport lookups by the bare name
        // find this already-loaded module instead of loading another copy.
        unpackAndLoadDll(path,   __NATIVE_DLL_NAME__ ,true);
     }

     /// <summary>
     /// Builds the file name by appending the fixed suffix "453" and ".dll" to the given name, so
     /// "X" becomes "X453.dll". The third format argument is an empty string, so the new file name
     /// equals the resource file name and the file is written under the same name it is embedded
     /// as.
     /// </summary>
     private static void unpackAndLoadOpencvDll(string dirName, string name)
     {
        // Passes true for preloading, so the library is also mapped into the process after its
        // hash check.
        unpackAndLoadDll(dirName, string.Format("{0}{1}.dll", name, "453"), true, string.Format("{0}{1}{2}.dll", name, "453",""));
     }

     /// <summary>
     /// Extracts one embedded DLL into the given folder and verifies it. With preloadDll set, it
     /// also loads the DLL. The resource is always looked up by filename. newfilename only changes
     /// the name of the file written on disk. Throws IOException when the written file's hash
     /// differs from the resource's hash, or when LoadLibrary returns no handle.
     /// </summary>
     private static void unpackAndLoadDll(string path, string filename, bool preloadDll, string newfilename = null)
     {
        // Recomputed here so the method does not depend on the caller's bitness choice. The
        // resource folder and the folder name in loadDll stay consistent because both use the same
        // IntPtr.Size test.
        bool is64 = IntPtr.Size == 8;
        // By default the output file keeps the resource's file name.
        string outfilename = Path.Combine(path, filename);
        if(newfilename != null){
           // The override affects only the disk name. The resource lookup below still uses
           // filename.
           outfilename = Path.Combine(path, newfilename);
        }
        
        // Embedded resource names follow the default namespace plus folder path, with dots as
        // separators. The DLL must be embedded under Resources\x64 or Resources\x86 with exactly
        // this file name.
        string resource;
        // Chooses the resource folder matching the process bitness.
        if(is64)
           resource = "Calrefen.TORMEREX.Resources.x64."+filename;
        else
           resource = "Calrefen.TORMEREX.Resources.x86."+filename;
        
        // Receives the reference digest taken from the embedded bytes. The file on disk is later
        // compared against this value, not against anything read from disk.
        string sha256sum = "";
        
        // If no resource of this name is embedded, GetManifestResourceStream returns null, and the
        // BufferedStream constructor throws ArgumentNullException before anything is written or
        // loaded. The 120000 value is only the read buffer size and has no effect on the digest.
        using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
        using (Stream bufferedStream = new BufferedStream(resourceStream, 120000))
        using (SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider())
        {
           // ComputeHash reads the stream to its end, so this stream cannot be reused for copying.
           byte[] hashBytes = sha.ComputeHash(bufferedStream);
           // BitConverter.ToString gives uppercase hex pairs joined by dashes. Removing the dashes
           // leaves 64 characters. For example, bytes AB 01 become "AB-01" and then "AB01". The
           // file digest below is built the same way, so the two strings compare directly.
           sha256sum = BitConverter.ToString(hashBytes).Replace("-","");
        }

        // A second resource stream is opened because the first one was consumed by hashing. This
        // new stream starts at position 0 and yields the full DLL bytes.
        using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
        {

           // Only creating and writing the file are guarded. Any exception there is swallowed, so
           // whether the method continues is decided solely by the hash comparison that follows. A
           // missing, locked or partly written file ends in an exception there.
           try
           {
              // File.Create truncates an existing file of that name. A leftover copy from an
              // earlier run is rewritten in full, unless another process holds the file open and
              // the call throws into the catch.
              using (Stream outfile = File.Create(outfilename))
              {
                 // Copies in 64 KiB chunks, so the whole DLL is never held in memory at once.
                 byte[] buffer = new byte[65536];
                 int bytesRead;
                 // Read returns 0 only at the end of the resource. For a 150000-byte resource, the
                 // loop copies 65536, 65536 and 18928 bytes, then stops when Read returns 0.
                 while ((bytesRead = resourceStream.Read(buffer, 0, buffer.Length)) >= 1)
                 {
                    // Writes exactly the bytes just read. Otherwise the last short chunk would
                    // carry leftover bytes from the previous pass and corrupt the file.
                    outfile.Write(buffer, 0, bytesRead);
                 }
              }
           } catch (Exception) {
              //hopefully another process or user has already completed writing the dll...
              //if not the consistency check below will throw another exception
           }
        }

        // Whoever wrote the file, it is checked before it is loaded, and it stays open for reading
        // only until then, so it cannot be replaced between the check and the load.
        using (FileStream outfileStream = new FileStream(outfilename, FileMode.Open, FileAccess.Read, FileShare.Read))
        using (SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider())
        {
           // Hashes the file exactly as it is on disk now, whether this process or another one
           // wrote it.
           byte[] hashBytes = sha.ComputeHash(outfileStream);
           // Formatted like sha256sum, so an ordinal string comparison is enough.
           string outfilesum = BitConverter.ToString(hashBytes).Replace("-", string.Empty);
           // string.Equals compares ordinally and case-sensitively. Both digests come from
           // BitConverter in uppercase, so any differing byte makes them unequal.
           if(!outfilesum.Equals(sha256sum)){
              // Throwing here stops the DLL from being loaded. When the caller is the static
              // constructor, this surfaces as a TypeInitializationException around this
              // IOException.
              throw new IOException("Failed loading library "+outfilename +". Consistency check failed.");
           }

           // Every call in loadDll passes true. With false, the file is only extracted and
           // checked, and the DllImport machinery is left to load it later.
           if (preloadDll)
           {
             // Calls kernel32's Unicode LoadLibrary with the full path. The returned module handle
             // is not kept, and this code never calls FreeLibrary, so the module stays mapped for
             // the life of the process.
             IntPtr loadedDLL = LoadLibrary(outfilename);
             // A zero handle means Windows could not load the module, for example because of a
             // bitness mismatch or an import it could not resolve.
             if (loadedDLL == IntPtr.Zero)
                throw new IOException("Failed loading library "+outfilename +".");
           }
        }

     }

     /// <summary>
     /// Defines the callback function for a device debug log. It will called for each 
     /// debug message if callback is registered via <see cref="TORMEREXRegisterDebugCallback(IntPtr, IntPtr)"/>.
     /// </summary>
     [UnmanagedFunctionPointer(CallingConvention.StdCall)]
     internal delegate void TORMEREXDebugFunc(int logLevel,
                                         string logMessage,
                                         IntPtr pContext);


     /// <summary>
     /// Defines the callback function for the document detection strategies enumartion. 
     /// It will called for each strategy which is supported.    
     /// </summary>
     [UnmanagedFunctionPointer(CallingConvention.StdCall)]
     internal delegate void TORMEREXEnumDocumentDetectionStrategiesFunc([MarshalAs(UnmanagedType.LPStr)]
                                                                   string strategy,
                                                                   IntPtr pContext);

     /// <summary>
     /// Defines the callback function for the file enumartion. 
     /// It will called for each file, which is saved on the handled device.
     /// </summary>
     [UnmanagedFunctionPointer(CallingConvention.StdCall)]
     internal delegate int TORMEREXEnumFilesFunc(string filename,
                                            IntPtr pContext);

     /// <summary>
     /// Defines the callback function for progress notification.
     /// </summary>
     [UnmanagedFunctionPointer(CallingConvention.StdCall)]
     internal delegate void TORMEREXProgressFunc(int currentStep,
                                            int numSteps,
                                            string currentTask,
                                            IntPtr pContext);

     /// <summary>
     /// Defines the callback function for the device path enumartion. 
     /// It will called for each device which is supported.
     /// </summary>
     [UnmanagedFunctionPointer(CallingConvention.StdCall)]
     internal delegate int TORMEREXEnumDeviceFunc(string devicePath,
                                             IntPtr pContext);
   }
}
