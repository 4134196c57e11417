/*
 * A static facade over the native swipe-reader library: every property and method forwards
 * straight to the matching entry point in ApiIntfPINVOKE and returns its result unchanged, with no
 * checks, caching or state of its own. Most device operations report only a bool, and the reason
 * for a failure is read afterwards through GetLastErrorCode and turned into text by GetErrorText
 * or GetErrorTextDotNet. Structured results (TAPIInfo, TFwInfo) and callback wrappers cross the
 * boundary as native pointers taken from getCPtr. Byte arrays go to the native side together with
 * separately passed sizes or dimensions, and nothing here compares the two.
 */
namespace Calrefen.SwipeReaderDevAPI {
/// <summary>
/// Holds no fields, so all state, including which device is open and the last error, lives in the
/// native library behind ApiIntfPINVOKE.
/// </summary>
public class ApiIntf {
  /// <summary>
  /// Each read calls into native code again rather than reading a cached value, so a tight loop
  /// over these properties makes one interop call per access.
  /// </summary>
  public static int API_VERSION {
    get {
      int ret = ApiIntfPINVOKE.API_VERSION_get();
      return ret;
    } 
  }

  public static int API_NUMBER {
    get {
      int ret = ApiIntfPINVOKE.API_NUMBER_get();
      return ret;
    } 
  }

  /// <summary>
  /// The MPR8200ERR_ values are fetched from native code at runtime rather than being C# constants,
  /// so they cannot appear as case labels in a switch; compare codes with if/else chains instead.
  /// </summary>
  public static int MPR8200ERR_UNDEFINED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_UNDEFINED_get();
      return ret;
    } 
  }

  /// <summary>
  /// Compare a code against this property rather than a number copied from it, so the check follows
  /// whatever value the native library reports.
  /// </summary>
  public static int MPR8200ERR_SUCCESS {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SUCCESS_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_DEVICE_NOT_FOUND {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_DEVICE_NOT_FOUND_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_DEVICE_NOT_OPENED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_DEVICE_NOT_OPENED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_DEVICE_ALREADY_OPENED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_DEVICE_ALREADY_OPENED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_DEVICE_CANT_BE_CLOSED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_DEVICE_CANT_BE_CLOSED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SCAN_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SCAN_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SCAN_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SCAN_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_RECOGNITION_REQUEST_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_RECOGNITION_REQUEST_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_RECOGNITION_REQUEST_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_RECOGNITION_REQUEST_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_RECOGNITION_TRANSMIT_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_RECOGNITION_TRANSMIT_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETIMAGE_REQUEST_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETIMAGE_REQUEST_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETIMAGE_REQUEST_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETIMAGE_REQUEST_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETIMAGE_TRANSMIT_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETIMAGE_TRANSMIT_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETCONFIG_REQUEST_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETCONFIG_REQUEST_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETCONFIG_REQUEST_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETCONFIG_REQUEST_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETCONFIG_TRANSMIT_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETCONFIG_TRANSMIT_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETCONFIG_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETCONFIG_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETCONFIG_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETCONFIG_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETCONFIG_TRANSMIT_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETCONFIG_TRANSMIT_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_RESET_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_RESET_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_RESET_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_RESET_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWINFO_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWINFO_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWINFO_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWINFO_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_RECORD_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_RECORD_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_RECORD_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_RECORD_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETDEVID_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETDEVID_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETDEVID_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETDEVID_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETDEVID_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETDEVID_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETDEVID_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETDEVID_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETLIGHTSOURCE_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETLIGHTSOURCE_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_GETLIGHTSOURCE_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_GETLIGHTSOURCE_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETLIGHTSOURCE_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETLIGHTSOURCE_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETLIGHTSOURCE_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETLIGHTSOURCE_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETIMAGE_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETIMAGE_TIMEOUT_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETIMAGE_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETIMAGE_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_SETIMAGE_TRANSMIT_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_SETIMAGE_TRANSMIT_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_BUFFER_FAILED {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_BUFFER_FAILED_get();
      return ret;
    } 
  }

  public static int MPR8200ERR_FWUPDATE_BUFFER_TIMEOUT {
    get {
      int ret = ApiIntfPINVOKE.MPR8200ERR_FWUPDATE_BUFFER_TIMEOUT_get();
      return ret;
    } 
  }

  /// <summary>
  /// Returns the code the native side recorded for the most recent failure; read it right after the
  /// bool-returning call that failed, since any later call into the library may change what it
  /// reports.
  /// </summary>
  public static int GetLastErrorCode() {
    int ret = ApiIntfPINVOKE.GetLastErrorCode();
    return ret;
  }

  /// <summary>
  /// The message is written into cMessage, whose capacity must be at least nMessageSz.
  /// GetErrorTextDotNet returns the text as a managed string instead.
  /// </summary>
  public static void GetErrorText(int nErrorcode, System.Text.StringBuilder cMessage, int nMessageSz) {
    ApiIntfPINVOKE.GetErrorText(nErrorcode, cMessage, nMessageSz);
  }

  /// <summary>
  /// The caller supplies the TAPIInfo wrapper, and only its native pointer is passed, so the native
  /// call fills that existing object in place; the bool says whether it succeeded.
  /// </summary>
  public static bool GetAPIVersion(TAPIInfo APIInfo) {
    bool ret = ApiIntfPINVOKE.GetAPIVersion(TAPIInfo.getCPtr(APIInfo));
    return ret;
  }

  /// <summary>
  /// The vendor and product ids pass through unchanged; the wrapper keeps no handle, so
  /// IsDeviceOpen is the only way to ask about the open state from here.
  /// </summary>
  public static bool OpenDevice(int vendorId, int productId) {
    bool ret = ApiIntfPINVOKE.OpenDevice(vendorId, productId);
    return ret;
  }

  public static bool CloseDevice() {
    bool ret = ApiIntfPINVOKE.CloseDevice();
    return ret;
  }

  public static bool IsDeviceOpen() {
    bool ret = ApiIntfPINVOKE.IsDeviceOpen();
    return ret;
  }

  public static bool Scan() {
    bool ret = ApiIntfPINVOKE.Scan();
    return ret;
  }

  /// <summary>
  /// The size comes back through nSize; TransmitRecognition then receives a caller-allocated array,
  /// and this wrapper does not check that array's length against nSize.
  /// </summary>
  public static bool RequestRecognition(out int nSize) {
    bool ret = ApiIntfPINVOKE.RequestRecognition(out nSize);
    return ret;
  }

  public static bool TransmitRecognition(byte[] pData) {
    bool ret = ApiIntfPINVOKE.TransmitRecognition(pData);
    return ret;
  }

  /// <summary>
  /// The image geometry comes back as two separate out values, column count and rows per column,
  /// rather than one byte count.
  /// </summary>
  public static bool RequestImage(out int nCols, out int nRowsPerCol) {
    bool ret = ApiIntfPINVOKE.RequestImage(out nCols, out nRowsPerCol);
    return ret;
  }

  public static bool TransmitImage(byte[] pData) {
    bool ret = ApiIntfPINVOKE.TransmitImage(pData);
    return ret;
  }

  public static bool RequestConfiguration(out int nSize) {
    bool ret = ApiIntfPINVOKE.RequestConfiguration(out nSize);
    return ret;
  }

  public static bool TransmitConfiguration(byte[] pData) {
    bool ret = ApiIntfPINVOKE.TransmitConfiguration(pData);
    return ret;
  }

  /// <summary>
  /// nSize is passed separately from pFile, so the native side receives whatever count the caller
  /// gives, even if it differs from pFile.Length.
  /// </summary>
  public static bool UpdateConfiguration(byte[] pFile, int nSize) {
    bool ret = ApiIntfPINVOKE.UpdateConfiguration(pFile, nSize);
    return ret;
  }

  public static bool GetFirmwareVersion(TFwInfo pFwInfo) {
    bool ret = ApiIntfPINVOKE.GetFirmwareVersion(TFwInfo.getCPtr(pFwInfo));
    return ret;
  }

  /// <summary>
  /// Unlike GetFirmwareVersion, which fills a TFwInfo, this returns the version directly as a
  /// managed string.
  /// </summary>
  public static string GetFirmwareVersionString() {
    string ret = ApiIntfPINVOKE.GetFirmwareVersionString();
    return ret;
  }

  /// <summary>
  /// As with UpdateConfiguration, nSize is not derived from pFile, and bUpdateBootCode is forwarded
  /// as given.
  /// </summary>
  public static bool UpdateFirmware(byte[] pFile, int nSize, bool bUpdateBootCode) {
    bool ret = ApiIntfPINVOKE.UpdateFirmware(pFile, nSize, bUpdateBootCode);
    return ret;
  }

  /// <summary>
  /// The progress callback and the extra argument are raw native pointer wrappers whose native
  /// pointers are passed on; UpdateFirmwareExDotNet takes managed UpdateInfoHandler and
  /// OptionalData wrappers for the same job.
  /// </summary>
  public static bool UpdateFirmwareEx(byte[] pFile, int nSize, bool bUpdateBootCode, SWIGTYPE_p_f_int_int_r_int_r_q_const__int_p_void__void info, SWIGTYPE_p_void optional) {
    bool ret = ApiIntfPINVOKE.UpdateFirmwareEx(pFile, nSize, bUpdateBootCode, SWIGTYPE_p_f_int_int_r_int_r_q_const__int_p_void__void.getCPtr(info), SWIGTYPE_p_void.getCPtr(optional));
    return ret;
  }

  /// <summary>
  /// The id is returned only through the out parameter; when the call returns false, check
  /// GetLastErrorCode rather than trusting nDeviceId.
  /// </summary>
  public static bool GetDeviceId(out int nDeviceId) {
    bool ret = ApiIntfPINVOKE.GetDeviceId(out nDeviceId);
    return ret;
  }

  public static bool SetDeviceId(int nDeviceId) {
    bool ret = ApiIntfPINVOKE.SetDeviceId(nDeviceId);
    return ret;
  }

  public static bool GetLightSource(out int nLightSource) {
    bool ret = ApiIntfPINVOKE.GetLightSource(out nLightSource);
    return ret;
  }

  /// <summary>
  /// The light-source value is forwarded as an int with no range check here, so any validation
  /// happens on the native side.
  /// </summary>
  public static bool SetLightSource(int nLightSource) {
    bool ret = ApiIntfPINVOKE.SetLightSource(nLightSource);
    return ret;
  }

  /// <summary>
  /// xSize and ySize describe the image in pFile, and nothing here checks them against
  /// pFile.Length.
  /// </summary>
  public static bool SendImageToDevice(byte[] pFile, int xSize, int ySize) {
    bool ret = ApiIntfPINVOKE.SendImageToDevice(pFile, xSize, ySize);
    return ret;
  }

  /// <summary>
  /// Takes no arguments and forwards directly; the outcome is the bool plus GetLastErrorCode on
  /// failure.
  /// </summary>
  public static bool Reset() {
    bool ret = ApiIntfPINVOKE.Reset();
    return ret;
  }

  /// <summary>
  /// Installs a native function pointer and a level for debug output; SetupDebugHandler takes a
  /// managed DebugHandler instead.
  /// </summary>
  public static void SetupDebug(SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void pDbgFnc, int nDbgLvl) {
    ApiIntfPINVOKE.SetupDebug(SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void.getCPtr(pDbgFnc), nDbgLvl);
  }

  /// <summary>
  /// Same inputs as UpdateFirmwareEx, but the callback and optional data arrive as managed wrapper
  /// objects, and only their native pointers from getCPtr are passed.
  /// </summary>
  public static bool UpdateFirmwareExDotNet(byte[] pFile, int nSize, bool bUpdateBootCode, UpdateInfoHandler Handler, OptionalData optional) {
    bool ret = ApiIntfPINVOKE.UpdateFirmwareExDotNet(pFile, nSize, bUpdateBootCode, UpdateInfoHandler.getCPtr(Handler), OptionalData.getCPtr(optional));
    return ret;
  }

  /// <summary>
  /// Only the DebugHandler's native pointer is handed over, together with nDbgLvl, which is
  /// forwarded unchanged.
  /// </summary>
  public static void SetupDebugHandler(DebugHandler Handler, int nDbgLvl) {
    ApiIntfPINVOKE.SetupDebugHandler(DebugHandler.getCPtr(Handler), nDbgLvl);
  }

  /// <summary>
  /// Unlike GetErrorText, this needs no buffer or size from the caller because the message comes
  /// back as a string.
  /// </summary>
  public static string GetErrorTextDotNet(int nErrorcode) {
    string ret = ApiIntfPINVOKE.GetErrorTextDotNet(nErrorcode);
    return ret;
  }

}
}
