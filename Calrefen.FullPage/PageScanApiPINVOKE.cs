/*
 * Declares the native library's entry points used by the managed wrappers, as static extern
 * methods bound by exported name. Most are getters for constants, device operations returning an
 * int, and per-struct families of new, field get and set, and delete that act on one native object
 * through a HandleRef. Handler families add a delegate registration. Many reads are split in two:
 * a call that returns values through out parameters, then a Get call that copies data into a
 * caller-supplied byte array. A per-thread slot holds one pending managed exception.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Each EntryPoint string must match an export of the native library exactly, while the managed
/// method name may differ. The library is loaded on the first call into it, so a missing library
/// surfaces then as DllNotFoundException and a missing export as EntryPointNotFoundException, not
/// when this class is loaded.
/// </summary>
class PageScanApiPINVOKE {

  public class SWIGPendingException {
    /// <summary>
    /// ThreadStatic gives each thread its own slot, so an exception stored on one thread is never
    /// seen by Pending or Retrieve on another; the null initializer runs only once, but other
    /// threads start at the default null anyway.
    /// </summary>
    [ThreadStatic]
    private static Exception pendingException = null;

    /// <summary>
    /// Only tests the slot and leaves it set, so it can be checked any number of times before
    /// Retrieve.
    /// </summary>
    public static bool Pending {
      get {
        return pendingException != null;
      } 
    }

    /// <summary>
    /// Hands back the stored exception and empties the slot, so a second call returns null until
    /// something is stored again.
    /// </summary>
    public static Exception Retrieve() {
      Exception e = pendingException;
      pendingException = null;
      return e;
    }
  }

  /// <summary>
  /// Constants are fetched through getter exports instead of being written as literals, so the
  /// managed side always uses whatever the loaded library reports; each read is a native call, so
  /// code that uses a value often can keep it.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_lsIr_get")]
  public static extern int lsIr_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_lsVisible_get")]
  public static extern int lsVisible_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_lsUvOnly_get")]
  public static extern int lsUvOnly_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_lsUv3LED_get")]
  public static extern int lsUv3LED_get();

  /// <summary>
  /// The DPI and pixels-per-millimetre getters return uint, the same type as the Resolution fields
  /// of both scan-settings structs and the first argument of GetResolutionInfo.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_UNDEF_PIXELS_PER_MM_get")]
  public static extern uint PSA_UNDEF_PIXELS_PER_MM_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_150_DPI_get")]
  public static extern uint PSA_150_DPI_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_240_DPI_get")]
  public static extern uint PSA_240_DPI_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_300_DPI_get")]
  public static extern uint PSA_300_DPI_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_450_DPI_get")]
  public static extern uint PSA_450_DPI_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PSA_600_DPI_get")]
  public static extern uint PSA_600_DPI_get();

  /// <summary>
  /// The res* getters form a second uint group next to the DPI values; both are plain uint, so type
  /// checking will not stop one being passed where the other is meant.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_resUndefined_get")]
  public static extern uint resUndefined_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_resLow_get")]
  public static extern uint resLow_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_resDefault_get")]
  public static extern uint resDefault_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_resHigh_get")]
  public static extern uint resHigh_get();

  /// <summary>
  /// rr* values are ints read one getter at a time, so comparing a result against several of them
  /// costs one native call per getter unless the values are kept.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrNoErr_get")]
  public static extern int rrNoErr_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrFailedRecognition_get")]
  public static extern int rrFailedRecognition_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrDocWithoutMrz_get")]
  public static extern int rrDocWithoutMrz_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrDocRotation_get")]
  public static extern int rrDocRotation_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrGoodRecognition_get")]
  public static extern int rrGoodRecognition_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrToManyRejections_get")]
  public static extern int rrToManyRejections_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrDocLayoutNotOK_get")]
  public static extern int rrDocLayoutNotOK_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrUnknownError_get")]
  public static extern int rrUnknownError_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_rrNoDoc_get")]
  public static extern int rrNoDoc_get();

  /// <summary>
  /// These three getters return plain ints, whereas GetAPIInfo reports Version and Number through a
  /// TPSAAPIInfo object and GetDllVersion returns a string.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_API_VERSION_get")]
  public static extern int API_VERSION_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_API_NUMBER_get")]
  public static extern int API_NUMBER_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_API_RELEASE_get")]
  public static extern int API_RELEASE_get();

  /// <summary>
  /// psa* values are int, the same type returned by almost every operation below, such as
  /// ConnectToDevice or Scan. Nothing in this class converts or checks those results; each int
  /// comes back unchanged for the caller to compare.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaSuccess_get")]
  public static extern int psaSuccess_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaFail_get")]
  public static extern int psaFail_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaDevice_NotFound_get")]
  public static extern int psaDevice_NotFound_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaDevice_NotConnected_get")]
  public static extern int psaDevice_NotConnected_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaDevice_AlreadyConnected_get")]
  public static extern int psaDevice_AlreadyConnected_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaDevice_UnexpectedAnswer_get")]
  public static extern int psaDevice_UnexpectedAnswer_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaUnkownError_get")]
  public static extern int psaUnkownError_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaIntf_InvalidBufferSize_get")]
  public static extern int psaIntf_InvalidBufferSize_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaIntf_NotCalibrated_get")]
  public static extern int psaIntf_NotCalibrated_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_psaUnsupportedFunction_get")]
  public static extern int psaUnsupportedFunction_get();

  /// <summary>
  /// Both strings are marshalled under the default DllImport character set, ANSI, as
  /// null-terminated copies that exist only for the duration of the call, so native code has to
  /// copy any text it keeps.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetLastPSAError")]
  public static extern void SetLastPSAError(int jarg1, string jarg2, string jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_debugNone_get")]
  public static extern int debugNone_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_debugNotice_get")]
  public static extern int debugNotice_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_debugSystem_get")]
  public static extern int debugSystem_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_debugError_get")]
  public static extern int debugError_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logOff_get")]
  public static extern int logOff_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logFatal_get")]
  public static extern int logFatal_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logError_get")]
  public static extern int logError_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logWarn_get")]
  public static extern int logWarn_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logInfo_get")]
  public static extern int logInfo_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logDebug_get")]
  public static extern int logDebug_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_logTrace_get")]
  public static extern int logTrace_get();

  /// <summary>
  /// These calls take no handle or arguments and return an int status, so the connection state they
  /// act on lives entirely on the native side.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ConnectToDevice")]
  public static extern int ConnectToDevice();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_DisconnectFromDevice")]
  public static extern int DisconnectFromDevice();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ResetDevice")]
  public static extern int ResetDevice();

  /// <summary>
  /// A bool return is marshalled by default as a four-byte Win32 BOOL, where any non-zero value
  /// reads as true; the export has to return that width, not a one-byte bool.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_IsDeviceConnected")]
  public static extern bool IsDeviceConnected();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_IsDevicePlugged")]
  public static extern bool IsDevicePlugged();

  /// <summary>
  /// The byte array is blittable, so it is pinned and passed as a pointer to its first element; no
  /// length travels with it, so any size the native code relies on has to come from the other
  /// arguments and must not exceed the array's length.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_UpdateFirmware")]
  public static extern int UpdateFirmware(byte[] jarg1, uint jarg2, int jarg3, bool jarg4);

  /// <summary>
  /// The int reaches the caller only through the out parameter, which native code writes and the
  /// caller reads after the call returns.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_RequestPentaConfig")]
  public static extern int RequestPentaConfig(out int jarg1);

  /// <summary>
  /// Only the array is passed, so native code cannot learn its length and the caller must make it
  /// large enough; because the array is pinned, bytes written by native code are visible in it
  /// afterwards even though arrays are marshalled In by default.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetPentaConfig")]
  public static extern int GetPentaConfig(byte[] jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetPentaConfig")]
  public static extern int SetPentaConfig(byte[] jarg1, int jarg2);

  /// <summary>
  /// deviceType* getters return int, the same type GetDeviceType returns directly instead of a
  /// status.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_deviceTypeUnknown_get")]
  public static extern int deviceTypeUnknown_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_deviceTypeGen3_get")]
  public static extern int deviceTypeGen3_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_deviceTypeGen4_get")]
  public static extern int deviceTypeGen4_get();

  /// <summary>
  /// support* getters return uint, the same type as the out value of GetSystemInfoFlags;
  /// TPSADeviceInfo below exposes its Support_* fields as separate bools instead.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportUvLight_get")]
  public static extern uint supportUvLight_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportColor_get")]
  public static extern uint supportColor_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportBarcode_get")]
  public static extern uint supportBarcode_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportMsr_get")]
  public static extern uint supportMsr_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportTextDisplay_get")]
  public static extern uint supportTextDisplay_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportExternalStatusLed_get")]
  public static extern uint supportExternalStatusLed_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportExternalBuzzer_get")]
  public static extern uint supportExternalBuzzer_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_supportGraphicalDisplay_get")]
  public static extern uint supportGraphicalDisplay_get();

  /// <summary>
  /// A string return is converted to a managed string, and the marshaller then frees the returned
  /// native buffer with CoTaskMemFree, so the export has to return memory allocated that way; the
  /// same holds for every string-returning function here, including the CompileDate and CompileTime
  /// getters and GetLastPSAErrorText.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetDllVersion")]
  public static extern string GetDllVersion();

  /// <summary>
  /// The TPSAAPIInfo family works on one native struct through its pointer: new_TPSAAPIInfo returns
  /// the pointer, the field accessors and GetAPIInfo take its HandleRef, and delete_TPSAAPIInfo
  /// must receive it exactly once, after which no accessor may use it.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_CompileDate_set")]
  public static extern void TPSAAPIInfo_CompileDate_set(HandleRef jarg1, string jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_CompileDate_get")]
  public static extern string TPSAAPIInfo_CompileDate_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_CompileTime_set")]
  public static extern void TPSAAPIInfo_CompileTime_set(HandleRef jarg1, string jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_CompileTime_get")]
  public static extern string TPSAAPIInfo_CompileTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_Version_set")]
  public static extern void TPSAAPIInfo_Version_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_Version_get")]
  public static extern int TPSAAPIInfo_Version_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_Number_set")]
  public static extern void TPSAAPIInfo_Number_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAAPIInfo_Number_get")]
  public static extern int TPSAAPIInfo_Number_get(HandleRef jarg1);

  /// <summary>
  /// Returns a bare IntPtr instead of a HandleRef because no managed wrapper exists yet to keep
  /// alive; the caller wraps it and decides ownership.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSAAPIInfo")]
  public static extern IntPtr new_TPSAAPIInfo();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSAAPIInfo")]
  public static extern void delete_TPSAAPIInfo(HandleRef jarg1);

  /// <summary>
  /// Takes an existing TPSAAPIInfo by handle and returns an int status; the object must have been
  /// created by new_TPSAAPIInfo and not yet deleted.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetAPIInfo")]
  public static extern int GetAPIInfo(HandleRef jarg1);

  /// <summary>
  /// TPSADeviceInfo repeats the same lifecycle with its own new and delete; a handle from one
  /// struct family must never reach another family's functions, because HandleRef carries only a
  /// pointer and nothing here checks what it points to.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_CompileDate_set")]
  public static extern void TPSADeviceInfo_CompileDate_set(HandleRef jarg1, string jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_CompileDate_get")]
  public static extern string TPSADeviceInfo_CompileDate_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_CompileTime_set")]
  public static extern void TPSADeviceInfo_CompileTime_set(HandleRef jarg1, string jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_CompileTime_get")]
  public static extern string TPSADeviceInfo_CompileTime_get(HandleRef jarg1);

  /// <summary>
  /// Support_* fields cross as bool, which is marshalled in both directions as a four-byte BOOL by
  /// default.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_UV_set")]
  public static extern void TPSADeviceInfo_Support_UV_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_UV_get")]
  public static extern bool TPSADeviceInfo_Support_UV_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Color_set")]
  public static extern void TPSADeviceInfo_Support_Color_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Color_get")]
  public static extern bool TPSADeviceInfo_Support_Color_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Barcode_set")]
  public static extern void TPSADeviceInfo_Support_Barcode_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Barcode_get")]
  public static extern bool TPSADeviceInfo_Support_Barcode_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_MSR_set")]
  public static extern void TPSADeviceInfo_Support_MSR_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_MSR_get")]
  public static extern bool TPSADeviceInfo_Support_MSR_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Display_set")]
  public static extern void TPSADeviceInfo_Support_Display_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_Display_get")]
  public static extern bool TPSADeviceInfo_Support_Display_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_ExtStatusLed_set")]
  public static extern void TPSADeviceInfo_Support_ExtStatusLed_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_ExtStatusLed_get")]
  public static extern bool TPSADeviceInfo_Support_ExtStatusLed_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_ExtBuzzer_set")]
  public static extern void TPSADeviceInfo_Support_ExtBuzzer_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Support_ExtBuzzer_get")]
  public static extern bool TPSADeviceInfo_Support_ExtBuzzer_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Version_set")]
  public static extern void TPSADeviceInfo_Version_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Version_get")]
  public static extern int TPSADeviceInfo_Version_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Number_set")]
  public static extern void TPSADeviceInfo_Number_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSADeviceInfo_Number_get")]
  public static extern int TPSADeviceInfo_Number_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSADeviceInfo")]
  public static extern IntPtr new_TPSADeviceInfo();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSADeviceInfo")]
  public static extern void delete_TPSADeviceInfo(HandleRef jarg1);

  /// <summary>
  /// GetSystemInfo takes a TPSADeviceInfo handle, while GetSystemInfoFlags and GetSystemVidPid
  /// return their data only through out parameters, which the caller need not initialise.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetSystemInfo")]
  public static extern int GetSystemInfo(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetSystemInfoFlags")]
  public static extern int GetSystemInfoFlags(out uint jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetSystemVidPid")]
  public static extern int GetSystemVidPid(out int jarg1, out int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetDeviceType")]
  public static extern int GetDeviceType();

  /// <summary>
  /// Takes one uint input, the same type as the DPI getters, and returns four ints through out
  /// parameters along with an int status.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetResolutionInfo")]
  public static extern int GetResolutionInfo(uint jarg1, out int jarg2, out int jarg3, out int jarg4, out int jarg5);

  /// <summary>
  /// slu* and slc* values are bytes, the same type as the Color and Usage fields of
  /// TPSAStatusLEDSettings and the argument of SetExtStatusLED, so they pass there without
  /// conversion.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_sluPermanent_get")]
  public static extern byte sluPermanent_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_sluFlashing_get")]
  public static extern byte sluFlashing_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcBlack_get")]
  public static extern byte slcBlack_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcRed_get")]
  public static extern byte slcRed_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcGreen_get")]
  public static extern byte slcGreen_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcYellow_get")]
  public static extern byte slcYellow_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcBlue_get")]
  public static extern byte slcBlue_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcPurple_get")]
  public static extern byte slcPurple_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcTurquise_get")]
  public static extern byte slcTurquise_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_slcwhite_get")]
  public static extern byte slcwhite_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_INFINITE_DURATION_STATUSLED_get")]
  public static extern int INFINITE_DURATION_STATUSLED_get();

  /// <summary>
  /// TPSAStatusLEDSettings follows the same new, accessor and delete pattern; Enabled crosses as a
  /// four-byte BOOL, Color and Usage as bytes and Duration, HighTime and LowTime as uint.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Enabled_set")]
  public static extern void TPSAStatusLEDSettings_Enabled_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Enabled_get")]
  public static extern bool TPSAStatusLEDSettings_Enabled_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Color_set")]
  public static extern void TPSAStatusLEDSettings_Color_set(HandleRef jarg1, byte jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Color_get")]
  public static extern byte TPSAStatusLEDSettings_Color_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Usage_set")]
  public static extern void TPSAStatusLEDSettings_Usage_set(HandleRef jarg1, byte jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Usage_get")]
  public static extern byte TPSAStatusLEDSettings_Usage_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Duration_set")]
  public static extern void TPSAStatusLEDSettings_Duration_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_Duration_get")]
  public static extern uint TPSAStatusLEDSettings_Duration_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_HighTime_set")]
  public static extern void TPSAStatusLEDSettings_HighTime_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_HighTime_get")]
  public static extern uint TPSAStatusLEDSettings_HighTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_LowTime_set")]
  public static extern void TPSAStatusLEDSettings_LowTime_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAStatusLEDSettings_LowTime_get")]
  public static extern uint TPSAStatusLEDSettings_LowTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSAStatusLEDSettings")]
  public static extern IntPtr new_TPSAStatusLEDSettings();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSAStatusLEDSettings")]
  public static extern void delete_TPSAStatusLEDSettings(HandleRef jarg1);

  /// <summary>
  /// Both calls take a bool before the settings handle, and the handle must refer to a live
  /// TPSAStatusLEDSettings; passing a HandleRef keeps its wrapper from being finalized while native
  /// code reads or writes the struct.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetStatusLEDSettings")]
  public static extern int SetStatusLEDSettings(bool jarg1, HandleRef jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetStatusLEDSettings")]
  public static extern int GetStatusLEDSettings(bool jarg1, HandleRef jarg2);

  /// <summary>
  /// UseStatusLED, SetExtStatusLED and UseExtStatusLED take only plain values and no settings
  /// handle, and each returns an int status.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_UseStatusLED")]
  public static extern int UseStatusLED(bool jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetExtStatusLED")]
  public static extern int SetExtStatusLED(byte jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_UseExtStatusLED")]
  public static extern int UseExtStatusLED(bool jarg1, bool jarg2, int jarg3);

  /// <summary>
  /// TPSABuzzerSettings uses int for Duration, HighTime and LowTime, unlike the uint timing fields
  /// of TPSAStatusLEDSettings; the same struct type is accepted by both the plain and the Ext
  /// buzzer set and get calls.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_Enabled_set")]
  public static extern void TPSABuzzerSettings_Enabled_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_Enabled_get")]
  public static extern bool TPSABuzzerSettings_Enabled_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_Duration_set")]
  public static extern void TPSABuzzerSettings_Duration_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_Duration_get")]
  public static extern int TPSABuzzerSettings_Duration_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_HighTime_set")]
  public static extern void TPSABuzzerSettings_HighTime_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_HighTime_get")]
  public static extern int TPSABuzzerSettings_HighTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_LowTime_set")]
  public static extern void TPSABuzzerSettings_LowTime_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings_LowTime_get")]
  public static extern int TPSABuzzerSettings_LowTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSABuzzerSettings")]
  public static extern IntPtr new_TPSABuzzerSettings();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSABuzzerSettings")]
  public static extern void delete_TPSABuzzerSettings(HandleRef jarg1);

  /// <summary>
  /// Each of these calls takes only the settings handle; the struct has to stay alive for the call,
  /// which the HandleRef guarantees for its wrapper.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetBuzzerSettings")]
  public static extern int SetBuzzerSettings(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetBuzzerSettings")]
  public static extern int GetBuzzerSettings(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetExtBuzzerSettings")]
  public static extern int SetExtBuzzerSettings(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetExtBuzzerSettings")]
  public static extern int GetExtBuzzerSettings(HandleRef jarg1);

  /// <summary>
  /// TPSABuzzerSettings2 is a separate native struct that adds a byte Volume; its handle belongs
  /// only to the Settings2 calls, never to SetBuzzerSettings or GetBuzzerSettings.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_Volume_set")]
  public static extern void TPSABuzzerSettings2_Volume_set(HandleRef jarg1, byte jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_Volume_get")]
  public static extern byte TPSABuzzerSettings2_Volume_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_Duration_set")]
  public static extern void TPSABuzzerSettings2_Duration_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_Duration_get")]
  public static extern int TPSABuzzerSettings2_Duration_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_HighTime_set")]
  public static extern void TPSABuzzerSettings2_HighTime_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_HighTime_get")]
  public static extern int TPSABuzzerSettings2_HighTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_LowTime_set")]
  public static extern void TPSABuzzerSettings2_LowTime_set(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSABuzzerSettings2_LowTime_get")]
  public static extern int TPSABuzzerSettings2_LowTime_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSABuzzerSettings2")]
  public static extern IntPtr new_TPSABuzzerSettings2();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSABuzzerSettings2")]
  public static extern void delete_TPSABuzzerSettings2(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetBuzzerSettings2")]
  public static extern int SetBuzzerSettings2(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetBuzzerSettings2")]
  public static extern int GetBuzzerSettings2(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetExtBuzzerSettings2")]
  public static extern int SetExtBuzzerSettings2(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetExtBuzzerSettings2")]
  public static extern int GetExtBuzzerSettings2(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_UseBuzzer")]
  public static extern int UseBuzzer();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_UseExtBuzzer")]
  public static extern int UseExtBuzzer();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_wfdmAuto_get")]
  public static extern int wfdmAuto_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_wfdmManual_get")]
  public static extern int wfdmManual_get();

  /// <summary>
  /// Read and Get calls share one shape: ReadOcrDevice returns an int and a uint through out
  /// parameters, and GetOcrOutputDevice then copies into a caller array with a uint passed beside
  /// it. The array is pinned for the call, so what native code writes is visible afterwards.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ReadOcrDevice")]
  public static extern int ReadOcrDevice(out int jarg1, out uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetOcrOutputDevice")]
  public static extern int GetOcrOutputDevice(byte[] jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TouchUp_get")]
  public static extern int TouchUp_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TouchDown_get")]
  public static extern int TouchDown_get();

  /// <summary>
  /// Scan reports only an int status; IsDocumentPresent and ScanAndCheck add an out bool,
  /// marshalled as a four-byte BOOL.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_Scan")]
  public static extern int Scan();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_IsDocumentPresent")]
  public static extern int IsDocumentPresent(out bool jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ScanAndCheck")]
  public static extern int ScanAndCheck(out bool jarg1);

  /// <summary>
  /// sf* values are uint, the same type as TPSAScanSettingsEx.ScanFlags; the plain TPSAScanSettings
  /// has no flags field.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_sfNone_get")]
  public static extern uint sfNone_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_sfUse_get")]
  public static extern uint sfUse_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_sfAmbientLightElimination_get")]
  public static extern uint sfAmbientLightElimination_get();

  /// <summary>
  /// In TPSAScanSettings the four light fields are bools, while TPSAScanSettingsEx declares the
  /// same field names as uint; they are distinct native structs with separate new and delete calls,
  /// and each Set or Get call accepts only its own type.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanIRLight_set")]
  public static extern void TPSAScanSettings_ScanIRLight_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanIRLight_get")]
  public static extern bool TPSAScanSettings_ScanIRLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanUvOnlyLight_set")]
  public static extern void TPSAScanSettings_ScanUvOnlyLight_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanUvOnlyLight_get")]
  public static extern bool TPSAScanSettings_ScanUvOnlyLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanUV3Light_set")]
  public static extern void TPSAScanSettings_ScanUV3Light_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanUV3Light_get")]
  public static extern bool TPSAScanSettings_ScanUV3Light_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanVisibleLight_set")]
  public static extern void TPSAScanSettings_ScanVisibleLight_set(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_ScanVisibleLight_get")]
  public static extern bool TPSAScanSettings_ScanVisibleLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_Resolution_set")]
  public static extern void TPSAScanSettings_Resolution_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettings_Resolution_get")]
  public static extern uint TPSAScanSettings_Resolution_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSAScanSettings")]
  public static extern IntPtr new_TPSAScanSettings();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSAScanSettings")]
  public static extern void delete_TPSAScanSettings(HandleRef jarg1);

  /// <summary>
  /// SetScanSettings takes a TPSAScanSettings handle and SetScanSettingsEx a TPSAScanSettingsEx
  /// handle; both parameters are plain HandleRef, so type checking accepts either and the caller
  /// has to pass the right one.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetScanSettings")]
  public static extern int SetScanSettings(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanIRLight_set")]
  public static extern void TPSAScanSettingsEx_ScanIRLight_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanIRLight_get")]
  public static extern uint TPSAScanSettingsEx_ScanIRLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanUvOnlyLight_set")]
  public static extern void TPSAScanSettingsEx_ScanUvOnlyLight_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanUvOnlyLight_get")]
  public static extern uint TPSAScanSettingsEx_ScanUvOnlyLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanUV3Light_set")]
  public static extern void TPSAScanSettingsEx_ScanUV3Light_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanUV3Light_get")]
  public static extern uint TPSAScanSettingsEx_ScanUV3Light_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanVisibleLight_set")]
  public static extern void TPSAScanSettingsEx_ScanVisibleLight_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanVisibleLight_get")]
  public static extern uint TPSAScanSettingsEx_ScanVisibleLight_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_Resolution_set")]
  public static extern void TPSAScanSettingsEx_Resolution_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_Resolution_get")]
  public static extern uint TPSAScanSettingsEx_Resolution_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanFlags_set")]
  public static extern void TPSAScanSettingsEx_ScanFlags_set(HandleRef jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_TPSAScanSettingsEx_ScanFlags_get")]
  public static extern uint TPSAScanSettingsEx_ScanFlags_get(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_TPSAScanSettingsEx")]
  public static extern IntPtr new_TPSAScanSettingsEx();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_TPSAScanSettingsEx")]
  public static extern void delete_TPSAScanSettingsEx(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetScanSettingsEx")]
  public static extern int SetScanSettingsEx(HandleRef jarg1);

  /// <summary>
  /// The matching read calls keep the same rule: GetScanSettings only for TPSAScanSettings,
  /// GetScanSettingsEx only for TPSAScanSettingsEx.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetScanSettings")]
  public static extern int GetScanSettings(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetScanSettingsEx")]
  public static extern int GetScanSettingsEx(HandleRef jarg1);

  /// <summary>
  /// io* values are int, the same type as the first two parameters of every Prepare image call
  /// below.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ioNone_get")]
  public static extern int ioNone_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ioStitching_get")]
  public static extern int ioStitching_get();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ioBest_get")]
  public static extern int ioBest_get();

  /// <summary>
  /// Image retrieval takes two steps: a Prepare call for the wanted image kind returns values
  /// through its out parameters, then the format's Get call copies the image into a caller byte
  /// array with a uint beside it. The raw, facial and clipped-document Prepare variants all share
  /// the single GetRawImage reader, and the pinned array must be large enough for what native code
  /// writes.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareRawImage")]
  public static extern int PrepareRawImage(int jarg1, int jarg2, out int jarg3, out int jarg4, out int jarg5, out uint jarg6);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareRawFacialImage")]
  public static extern int PrepareRawFacialImage(int jarg1, int jarg2, out int jarg3, out int jarg4, out int jarg5, out uint jarg6);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareRawClippedDocumentImage")]
  public static extern int PrepareRawClippedDocumentImage(int jarg1, int jarg2, out int jarg3, out int jarg4, out int jarg5, out uint jarg6);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetRawImage")]
  public static extern int GetRawImage(byte[] jarg1, uint jarg2);

  /// <summary>
  /// The BMP Prepare variants return a single uint through an out parameter, and one reader,
  /// GetBmpImage, serves all three.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareBmpImage")]
  public static extern int PrepareBmpImage(int jarg1, int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareBmpFacialImage")]
  public static extern int PrepareBmpFacialImage(int jarg1, int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareBmpClippedDocumentImage")]
  public static extern int PrepareBmpClippedDocumentImage(int jarg1, int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetBmpImage")]
  public static extern int GetBmpImage(byte[] jarg1, uint jarg2);

  /// <summary>
  /// JPEG and PNG Prepare calls take an extra short before their out uint; it crosses as a two-byte
  /// signed value, so nothing above 32767 can be passed.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareJpegImage")]
  public static extern int PrepareJpegImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareJpegFacialImage")]
  public static extern int PrepareJpegFacialImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PrepareJpegClippedDocumentImage")]
  public static extern int PrepareJpegClippedDocumentImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetJpegImage")]
  public static extern int GetJpegImage(byte[] jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PreparePngImage")]
  public static extern int PreparePngImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PreparePngFacialImage")]
  public static extern int PreparePngFacialImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_PreparePngClippedDocumentImage")]
  public static extern int PreparePngClippedDocumentImage(int jarg1, int jarg2, short jarg3, out uint jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetPngImage")]
  public static extern int GetPngImage(byte[] jarg1, uint jarg2);

  /// <summary>
  /// ReadOcr returns two ints and a uint, while ReadOcrPc returns one int and a uint; each has its
  /// own reader, GetOcrOutput and GetOcrOutputPc.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ReadOcr")]
  public static extern int ReadOcr(out int jarg1, out int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ReadOcrPc")]
  public static extern int ReadOcrPc(out int jarg1, out uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetOcrOutputPc")]
  public static extern int GetOcrOutputPc(byte[] jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetOcrOutput")]
  public static extern int GetOcrOutput(byte[] jarg1, uint jarg2);

  /// <summary>
  /// ReadBarcode and ReadMsr share one shape: an out bool marshalled as a four-byte BOOL, then an
  /// out int and an out uint, with GetBarcodeOutput or GetMsrOutput copying into a caller array.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ReadBarcode")]
  public static extern int ReadBarcode(out bool jarg1, out int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetBarcodeOutput")]
  public static extern int GetBarcodeOutput(byte[] jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ReadMsr")]
  public static extern int ReadMsr(out bool jarg1, out int jarg2, out uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetMsrOutput")]
  public static extern int GetMsrOutput(byte[] jarg1, uint jarg2);

  /// <summary>
  /// The text is marshalled as a null-terminated ANSI copy under the default character set, so
  /// characters outside the current code page may arrive changed; the same applies to the text of
  /// both AndText display calls.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetDisplayText")]
  public static extern int SetDisplayText(string jarg1);

  /// <summary>
  /// StoreDisplayImage passes a pinned array between two uints before and two after; the NoStore
  /// calls pass an array directly, while ClearDisplayImage and ShowDisplayImage take only two
  /// uints.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_StoreDisplayImage")]
  public static extern int StoreDisplayImage(uint jarg1, uint jarg2, byte[] jarg3, uint jarg4, uint jarg5);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ClearDisplayImage")]
  public static extern int ClearDisplayImage(uint jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ShowDisplayImage")]
  public static extern int ShowDisplayImage(uint jarg1, uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ShowDisplayImageNoStore")]
  public static extern int ShowDisplayImageNoStore(byte[] jarg1, uint jarg2, uint jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetDisplayDimensions")]
  public static extern int GetDisplayDimensions(out uint jarg1, out uint jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ShowDisplayImageAndText")]
  public static extern int ShowDisplayImageAndText(uint jarg1, uint jarg2, string jarg3);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_ShowDisplayImageNoStoreAndText")]
  public static extern int ShowDisplayImageNoStoreAndText(byte[] jarg1, uint jarg2, uint jarg3, string jarg4);

  /// <summary>
  /// Differs from IsDocumentPresent by taking an int input; both report presence through an out
  /// bool.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_CheckDocumentPresentPc")]
  public static extern int CheckDocumentPresentPc(int jarg1, out bool jarg2);

  /// <summary>
  /// The font travels as a pinned byte array with a uint alongside, the same array convention as
  /// the image and output calls.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetDisplayFont")]
  public static extern int SetDisplayFont(byte[] jarg1, uint jarg2);

  /// <summary>
  /// Handler families share one layout: new_X allocates the native object, X_director_connect hands
  /// over the managed delegate, X_OnEvent and X_OnEventSwigExplicitX invoke the native side from
  /// managed code, delete_X frees the object, and SetupX takes its pointer. The Ocr, Msr, Bcr, Doc
  /// and DocRemove wrappers call all but SetupX from their constructor, OnEvent and Dispose.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_DebugHandler")]
  public static extern void delete_DebugHandler(HandleRef jarg1);

  /// <summary>
  /// Passes an int, two strings, an int and two strings after the handle; each string is an ANSI
  /// copy valid only for the call.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_DebugHandler_OnEvent")]
  public static extern void DebugHandler_OnEvent(HandleRef jarg1, int jarg2, string jarg3, string jarg4, int jarg5, string jarg6, string jarg7);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_DebugHandler_OnEventSwigExplicitDebugHandler")]
  public static extern void DebugHandler_OnEventSwigExplicitDebugHandler(HandleRef jarg1, int jarg2, string jarg3, string jarg4, int jarg5, string jarg6, string jarg7);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_DebugHandler")]
  public static extern IntPtr new_DebugHandler();

  /// <summary>
  /// The delegate crosses as a native function pointer that the runtime does not track, so managed
  /// code must keep the delegate referenced for as long as native code may call it.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_DebugHandler_director_connect")]
  public static extern void DebugHandler_director_connect(HandleRef jarg1, DebugHandler.SwigDelegateDebugHandler_0 delegate0);

  /// <summary>
  /// Unlike the other Setup calls, SetupDebugHandler takes an int after the handler pointer.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupDebugHandler")]
  public static extern void SetupDebugHandler(HandleRef jarg1, int jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnDevicePlugHandler")]
  public static extern void delete_OnDevicePlugHandler(HandleRef jarg1);

  /// <summary>
  /// This handler's event carries one bool, marshalled as a four-byte BOOL.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDevicePlugHandler_OnEvent")]
  public static extern void OnDevicePlugHandler_OnEvent(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDevicePlugHandler_OnEventSwigExplicitOnDevicePlugHandler")]
  public static extern void OnDevicePlugHandler_OnEventSwigExplicitOnDevicePlugHandler(HandleRef jarg1, bool jarg2);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnDevicePlugHandler")]
  public static extern IntPtr new_OnDevicePlugHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDevicePlugHandler_director_connect")]
  public static extern void OnDevicePlugHandler_director_connect(HandleRef jarg1, OnDevicePlugHandler.SwigDelegateOnDevicePlugHandler_0 delegate0);

  /// <summary>
  /// Setup calls take the handler's HandleRef; a handle obtained from getCPtr of a null wrapper
  /// arrives here as a zero pointer.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnDevicePlugHandler")]
  public static extern void SetupOnDevicePlugHandler(HandleRef jarg1);

  /// <summary>
  /// OnOcrHandler uses these as follows: new_OnOcrHandler in its public constructor,
  /// director_connect in SwigDirectorConnect, the two OnEvent exports in OnEvent, and
  /// delete_OnOcrHandler in Dispose only when the wrapper owns the object.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnOcrHandler")]
  public static extern void delete_OnOcrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnOcrHandler_OnEvent")]
  public static extern void OnOcrHandler_OnEvent(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnOcrHandler_OnEventSwigExplicitOnOcrHandler")]
  public static extern void OnOcrHandler_OnEventSwigExplicitOnOcrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnOcrHandler")]
  public static extern IntPtr new_OnOcrHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnOcrHandler_director_connect")]
  public static extern void OnOcrHandler_director_connect(HandleRef jarg1, OnOcrHandler.SwigDelegateOnOcrHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnOcrHandler")]
  public static extern void SetupOnOcrHandler(HandleRef jarg1);

  /// <summary>
  /// Same roles for OnMsrHandler; delete_OnMsrHandler is reached at most once per owned object
  /// because Dispose clears the ownership flag first.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnMsrHandler")]
  public static extern void delete_OnMsrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnMsrHandler_OnEvent")]
  public static extern void OnMsrHandler_OnEvent(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnMsrHandler_OnEventSwigExplicitOnMsrHandler")]
  public static extern void OnMsrHandler_OnEventSwigExplicitOnMsrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnMsrHandler")]
  public static extern IntPtr new_OnMsrHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnMsrHandler_director_connect")]
  public static extern void OnMsrHandler_director_connect(HandleRef jarg1, OnMsrHandler.SwigDelegateOnMsrHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnMsrHandler")]
  public static extern void SetupOnMsrHandler(HandleRef jarg1);

  /// <summary>
  /// Same roles for OnBcrHandler, with OnBcrHandler.SwigDelegateOnBcrHandler_0 as the delegate type
  /// that director_connect accepts.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnBcrHandler")]
  public static extern void delete_OnBcrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnBcrHandler_OnEvent")]
  public static extern void OnBcrHandler_OnEvent(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnBcrHandler_OnEventSwigExplicitOnBcrHandler")]
  public static extern void OnBcrHandler_OnEventSwigExplicitOnBcrHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnBcrHandler")]
  public static extern IntPtr new_OnBcrHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnBcrHandler_director_connect")]
  public static extern void OnBcrHandler_director_connect(HandleRef jarg1, OnBcrHandler.SwigDelegateOnBcrHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnBcrHandler")]
  public static extern void SetupOnBcrHandler(HandleRef jarg1);

  /// <summary>
  /// Same roles for OnDocHandler, which picks the Explicit export only when a subclass overrides
  /// OnEvent.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnDocHandler")]
  public static extern void delete_OnDocHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocHandler_OnEvent")]
  public static extern void OnDocHandler_OnEvent(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocHandler_OnEventSwigExplicitOnDocHandler")]
  public static extern void OnDocHandler_OnEventSwigExplicitOnDocHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnDocHandler")]
  public static extern IntPtr new_OnDocHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocHandler_director_connect")]
  public static extern void OnDocHandler_director_connect(HandleRef jarg1, OnDocHandler.SwigDelegateOnDocHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnDocHandler")]
  public static extern void SetupOnDocHandler(HandleRef jarg1);

  /// <summary>
  /// Same roles for OnDocRemoveHandler; an owning wrapper's Dispose deletes the very object a Setup
  /// call was given, so the wrapper has to stay undisposed for as long as native code may use that
  /// object.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnDocRemoveHandler")]
  public static extern void delete_OnDocRemoveHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocRemoveHandler_OnEvent")]
  public static extern void OnDocRemoveHandler_OnEvent(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocRemoveHandler_OnEventSwigExplicitOnDocRemoveHandler")]
  public static extern void OnDocRemoveHandler_OnEventSwigExplicitOnDocRemoveHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnDocRemoveHandler")]
  public static extern IntPtr new_OnDocRemoveHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnDocRemoveHandler_director_connect")]
  public static extern void OnDocRemoveHandler_director_connect(HandleRef jarg1, OnDocRemoveHandler.SwigDelegateOnDocRemoveHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnDocRemoveHandler")]
  public static extern void SetupOnDocRemoveHandler(HandleRef jarg1);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_delete_OnTouchDisplayHandler")]
  public static extern void delete_OnTouchDisplayHandler(HandleRef jarg1);

  /// <summary>
  /// The touch event carries an int and two floats; the floats cross as four-byte IEEE values
  /// unchanged.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnTouchDisplayHandler_OnEvent")]
  public static extern void OnTouchDisplayHandler_OnEvent(HandleRef jarg1, int jarg2, float jarg3, float jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnTouchDisplayHandler_OnEventSwigExplicitOnTouchDisplayHandler")]
  public static extern void OnTouchDisplayHandler_OnEventSwigExplicitOnTouchDisplayHandler(HandleRef jarg1, int jarg2, float jarg3, float jarg4);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_new_OnTouchDisplayHandler")]
  public static extern IntPtr new_OnTouchDisplayHandler();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_OnTouchDisplayHandler_director_connect")]
  public static extern void OnTouchDisplayHandler_director_connect(HandleRef jarg1, OnTouchDisplayHandler.SwigDelegateOnTouchDisplayHandler_0 delegate0);

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_SetupOnTouchDisplayHandler")]
  public static extern void SetupOnTouchDisplayHandler(HandleRef jarg1);

  /// <summary>
  /// These read an error text and an int value, the same kinds of data that SetLastPSAError accepts
  /// as an int and two strings.
  /// </summary>
  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetLastPSAErrorText")]
  public static extern string GetLastPSAErrorText();

  [DllImport("PageScanApi.dll", EntryPoint="CSharp_GetLastPSAErrorValue")]
  public static extern int GetLastPSAErrorValue();

}

}
