/*
 * Exposes a native page-scanner library to .NET code as static members. Each member passes its
 * arguments to PageScanApiPINVOKE and returns what comes back. The constant-like properties read
 * their values through PageScanApiPINVOKE on every access. Methods return int status codes and
 * pass other results through out parameters or caller-supplied arrays. Methods that take settings
 * or info objects pass a getCPtr handle to the native call. Those methods then rethrow any
 * exception left pending by that call.
 */
namespace Calrefen.FullPage {
/// <summary>
/// Every member is static and the class declares no fields, so it keeps no state of its own between
/// calls and an instance adds nothing beyond the static members.
/// </summary>
public class PageScanApi {
  /// <summary>
  /// The ls values are ints, the same type as the LightSource argument of the Prepare image methods
  /// and the Light argument of CheckDocumentPresentPc. Each read calls PageScanApiPINVOKE again
  /// rather than returning a stored copy.
  /// </summary>
  public static int lsIr {
    get {
      int ret = PageScanApiPINVOKE.lsIr_get();
      return ret;
    } 
  }

  public static int lsVisible {
    get {
      int ret = PageScanApiPINVOKE.lsVisible_get();
      return ret;
    } 
  }

  public static int lsUvOnly {
    get {
      int ret = PageScanApiPINVOKE.lsUvOnly_get();
      return ret;
    } 
  }

  public static int lsUv3LED {
    get {
      int ret = PageScanApiPINVOKE.lsUv3LED_get();
      return ret;
    } 
  }

  /// <summary>
  /// The PSA_ resolution values are uints, so they fit the uint Resolution argument of
  /// GetResolutionInfo without a cast. The int ls values would need one.
  /// </summary>
  public static uint PSA_UNDEF_PIXELS_PER_MM {
    get {
      uint ret = PageScanApiPINVOKE.PSA_UNDEF_PIXELS_PER_MM_get();
      return ret;
    } 
  }

  public static uint PSA_150_DPI {
    get {
      uint ret = PageScanApiPINVOKE.PSA_150_DPI_get();
      return ret;
    } 
  }

  public static uint PSA_240_DPI {
    get {
      uint ret = PageScanApiPINVOKE.PSA_240_DPI_get();
      return ret;
    } 
  }

  public static uint PSA_300_DPI {
    get {
      uint ret = PageScanApiPINVOKE.PSA_300_DPI_get();
      return ret;
    } 
  }

  public static uint PSA_450_DPI {
    get {
      uint ret = PageScanApiPINVOKE.PSA_450_DPI_get();
      return ret;
    } 
  }

  public static uint PSA_600_DPI {
    get {
      uint ret = PageScanApiPINVOKE.PSA_600_DPI_get();
      return ret;
    } 
  }

  /// <summary>
  /// Like the PSA_ group above, the res values are uints fetched from the native side on each read.
  /// Their numbers are not visible here, so compare against the properties rather than literals.
  /// </summary>
  public static uint resUndefined {
    get {
      uint ret = PageScanApiPINVOKE.resUndefined_get();
      return ret;
    } 
  }

  public static uint resLow {
    get {
      uint ret = PageScanApiPINVOKE.resLow_get();
      return ret;
    } 
  }

  public static uint resDefault {
    get {
      uint ret = PageScanApiPINVOKE.resDefault_get();
      return ret;
    } 
  }

  public static uint resHigh {
    get {
      uint ret = PageScanApiPINVOKE.resHigh_get();
      return ret;
    } 
  }

  /// <summary>
  /// The rr values are ints, matching the OcrResult out parameter of ReadOcr, ReadOcrPc and
  /// ReadOcrDevice. An OCR read therefore yields two codes: the method's return value and
  /// OcrResult.
  /// </summary>
  public static int rrNoErr {
    get {
      int ret = PageScanApiPINVOKE.rrNoErr_get();
      return ret;
    } 
  }

  public static int rrFailedRecognition {
    get {
      int ret = PageScanApiPINVOKE.rrFailedRecognition_get();
      return ret;
    } 
  }

  public static int rrDocWithoutMrz {
    get {
      int ret = PageScanApiPINVOKE.rrDocWithoutMrz_get();
      return ret;
    } 
  }

  public static int rrDocRotation {
    get {
      int ret = PageScanApiPINVOKE.rrDocRotation_get();
      return ret;
    } 
  }

  public static int rrGoodRecognition {
    get {
      int ret = PageScanApiPINVOKE.rrGoodRecognition_get();
      return ret;
    } 
  }

  public static int rrToManyRejections {
    get {
      int ret = PageScanApiPINVOKE.rrToManyRejections_get();
      return ret;
    } 
  }

  public static int rrDocLayoutNotOK {
    get {
      int ret = PageScanApiPINVOKE.rrDocLayoutNotOK_get();
      return ret;
    } 
  }

  public static int rrUnknownError {
    get {
      int ret = PageScanApiPINVOKE.rrUnknownError_get();
      return ret;
    } 
  }

  public static int rrNoDoc {
    get {
      int ret = PageScanApiPINVOKE.rrNoDoc_get();
      return ret;
    } 
  }

  /// <summary>
  /// The three API_ values are plain ints read through PageScanApiPINVOKE. GetAPIInfo and
  /// GetDllVersion report version data through a separate path.
  /// </summary>
  public static int API_VERSION {
    get {
      int ret = PageScanApiPINVOKE.API_VERSION_get();
      return ret;
    } 
  }

  public static int API_NUMBER {
    get {
      int ret = PageScanApiPINVOKE.API_NUMBER_get();
      return ret;
    } 
  }

  public static int API_RELEASE {
    get {
      int ret = PageScanApiPINVOKE.API_RELEASE_get();
      return ret;
    } 
  }

  /// <summary>
  /// The int results of the methods below are compared against these psa values. Because the
  /// numbers are only known through PageScanApiPINVOKE, code should test against the properties and
  /// never hard-code them.
  /// </summary>
  public static int psaSuccess {
    get {
      int ret = PageScanApiPINVOKE.psaSuccess_get();
      return ret;
    } 
  }

  public static int psaFail {
    get {
      int ret = PageScanApiPINVOKE.psaFail_get();
      return ret;
    } 
  }

  public static int psaDevice_NotFound {
    get {
      int ret = PageScanApiPINVOKE.psaDevice_NotFound_get();
      return ret;
    } 
  }

  public static int psaDevice_NotConnected {
    get {
      int ret = PageScanApiPINVOKE.psaDevice_NotConnected_get();
      return ret;
    } 
  }

  public static int psaDevice_AlreadyConnected {
    get {
      int ret = PageScanApiPINVOKE.psaDevice_AlreadyConnected_get();
      return ret;
    } 
  }

  public static int psaDevice_UnexpectedAnswer {
    get {
      int ret = PageScanApiPINVOKE.psaDevice_UnexpectedAnswer_get();
      return ret;
    } 
  }

  public static int psaUnkownError {
    get {
      int ret = PageScanApiPINVOKE.psaUnkownError_get();
      return ret;
    } 
  }

  public static int psaIntf_InvalidBufferSize {
    get {
      int ret = PageScanApiPINVOKE.psaIntf_InvalidBufferSize_get();
      return ret;
    } 
  }

  public static int psaIntf_NotCalibrated {
    get {
      int ret = PageScanApiPINVOKE.psaIntf_NotCalibrated_get();
      return ret;
    } 
  }

  public static int psaUnsupportedFunction {
    get {
      int ret = PageScanApiPINVOKE.psaUnsupportedFunction_get();
      return ret;
    } 
  }

  /// <summary>
  /// Forwards an error value plus two strings to the native side and returns nothing. Whatever it
  /// records can be read back only through GetLastPSAErrorText and GetLastPSAErrorValue, since this
  /// class stores none of it.
  /// </summary>
  public static void SetLastPSAError(int Error, string Message, string Function) {
    PageScanApiPINVOKE.SetLastPSAError(Error, Message, Function);
  }

  /// <summary>
  /// The debug values are ints, the same type as the MaxLevel argument of SetupDebugHandler.
  /// </summary>
  public static int debugNone {
    get {
      int ret = PageScanApiPINVOKE.debugNone_get();
      return ret;
    } 
  }

  public static int debugNotice {
    get {
      int ret = PageScanApiPINVOKE.debugNotice_get();
      return ret;
    } 
  }

  public static int debugSystem {
    get {
      int ret = PageScanApiPINVOKE.debugSystem_get();
      return ret;
    } 
  }

  public static int debugError {
    get {
      int ret = PageScanApiPINVOKE.debugError_get();
      return ret;
    } 
  }

  /// <summary>
  /// The log values are a second set of int levels, read through PageScanApiPINVOKE like every
  /// other constant here.
  /// </summary>
  public static int logOff {
    get {
      int ret = PageScanApiPINVOKE.logOff_get();
      return ret;
    } 
  }

  public static int logFatal {
    get {
      int ret = PageScanApiPINVOKE.logFatal_get();
      return ret;
    } 
  }

  public static int logError {
    get {
      int ret = PageScanApiPINVOKE.logError_get();
      return ret;
    } 
  }

  public static int logWarn {
    get {
      int ret = PageScanApiPINVOKE.logWarn_get();
      return ret;
    } 
  }

  public static int logInfo {
    get {
      int ret = PageScanApiPINVOKE.logInfo_get();
      return ret;
    } 
  }

  public static int logDebug {
    get {
      int ret = PageScanApiPINVOKE.logDebug_get();
      return ret;
    } 
  }

  public static int logTrace {
    get {
      int ret = PageScanApiPINVOKE.logTrace_get();
      return ret;
    } 
  }

  /// <summary>
  /// Returns the native status code unchanged. A caller compares it with psaSuccess or the
  /// psaDevice_ codes, because no exception is raised here on failure.
  /// </summary>
  public static int ConnectToDevice() {
    int ret = PageScanApiPINVOKE.ConnectToDevice();
    return ret;
  }

  /// <summary>
  /// Like ConnectToDevice, this is a direct pass-through whose int result is the only sign of
  /// success or failure.
  /// </summary>
  public static int DisconnectFromDevice() {
    int ret = PageScanApiPINVOKE.DisconnectFromDevice();
    return ret;
  }

  public static int ResetDevice() {
    int ret = PageScanApiPINVOKE.ResetDevice();
    return ret;
  }

  /// <summary>
  /// Unlike most calls here, this returns a bool directly rather than a status code. There is no
  /// way to tell a failed query from a false answer.
  /// </summary>
  public static bool IsDeviceConnected() {
    bool ret = PageScanApiPINVOKE.IsDeviceConnected();
    return ret;
  }

  /// <summary>
  /// Also returns a bool with no status code. Connected and plugged are queried by separate native
  /// calls, so the two answers may differ.
  /// </summary>
  public static bool IsDevicePlugged() {
    bool ret = PageScanApiPINVOKE.IsDevicePlugged();
    return ret;
  }

  /// <summary>
  /// DataSize and LineCount travel beside the array unchanged. Nothing here compares DataSize with
  /// FirmwareData.Length, so the caller must keep them consistent.
  /// </summary>
  public static int UpdateFirmware(byte[] FirmwareData, uint DataSize, int LineCount, bool UpdateBootCode) {
    int ret = PageScanApiPINVOKE.UpdateFirmware(FirmwareData, DataSize, LineCount, UpdateBootCode);
    return ret;
  }

  /// <summary>
  /// Reports a byte count through nBytes. GetPentaConfig, which follows, takes only the array and
  /// no length, so nBytes is the only size this class hands back for that buffer.
  /// </summary>
  public static int RequestPentaConfig(out int nBytes) {
    int ret = PageScanApiPINVOKE.RequestPentaConfig(out nBytes);
    return ret;
  }

  /// <summary>
  /// Only the array is passed, with no size argument. Its length is the sole bound visible on this
  /// side.
  /// </summary>
  public static int GetPentaConfig(byte[] ConfigBuffer) {
    int ret = PageScanApiPINVOKE.GetPentaConfig(ConfigBuffer);
    return ret;
  }

  /// <summary>
  /// The explicit nBytes is sent next to ConfigBuffer. Passing a count larger than
  /// ConfigBuffer.Length is not checked here.
  /// </summary>
  public static int SetPentaConfig(byte[] ConfigBuffer, int nBytes) {
    int ret = PageScanApiPINVOKE.SetPentaConfig(ConfigBuffer, nBytes);
    return ret;
  }

  /// <summary>
  /// The deviceType values are ints, the same type GetDeviceType returns.
  /// </summary>
  public static int deviceTypeUnknown {
    get {
      int ret = PageScanApiPINVOKE.deviceTypeUnknown_get();
      return ret;
    } 
  }

  public static int deviceTypeGen3 {
    get {
      int ret = PageScanApiPINVOKE.deviceTypeGen3_get();
      return ret;
    } 
  }

  public static int deviceTypeGen4 {
    get {
      int ret = PageScanApiPINVOKE.deviceTypeGen4_get();
      return ret;
    } 
  }

  /// <summary>
  /// The support values are uints, the same type as the DeviceInfoFlags out parameter of
  /// GetSystemInfoFlags. How they relate to that value is not defined in this class.
  /// </summary>
  public static uint supportUvLight {
    get {
      uint ret = PageScanApiPINVOKE.supportUvLight_get();
      return ret;
    } 
  }

  public static uint supportColor {
    get {
      uint ret = PageScanApiPINVOKE.supportColor_get();
      return ret;
    } 
  }

  public static uint supportBarcode {
    get {
      uint ret = PageScanApiPINVOKE.supportBarcode_get();
      return ret;
    } 
  }

  public static uint supportMsr {
    get {
      uint ret = PageScanApiPINVOKE.supportMsr_get();
      return ret;
    } 
  }

  public static uint supportTextDisplay {
    get {
      uint ret = PageScanApiPINVOKE.supportTextDisplay_get();
      return ret;
    } 
  }

  public static uint supportExternalStatusLed {
    get {
      uint ret = PageScanApiPINVOKE.supportExternalStatusLed_get();
      return ret;
    } 
  }

  public static uint supportExternalBuzzer {
    get {
      uint ret = PageScanApiPINVOKE.supportExternalBuzzer_get();
      return ret;
    } 
  }

  public static uint supportGraphicalDisplay {
    get {
      uint ret = PageScanApiPINVOKE.supportGraphicalDisplay_get();
      return ret;
    } 
  }

  /// <summary>
  /// Returns the string produced through PageScanApiPINVOKE as is. It needs no connected device in
  /// the sense that no status code comes back.
  /// </summary>
  public static string GetDllVersion() {
    string ret = PageScanApiPINVOKE.GetDllVersion();
    return ret;
  }

  /// <summary>
  /// The wrapper object is turned into a native handle with getCPtr before the call. After the
  /// call, a pending exception recorded during it is retrieved and thrown. In that case ret is
  /// discarded and the caller sees the exception instead of a status code.
  /// </summary>
  public static int GetAPIInfo(TPSAAPIInfo APIInfo) {
    int ret = PageScanApiPINVOKE.GetAPIInfo(TPSAAPIInfo.getCPtr(APIInfo));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same handle-then-check sequence as GetAPIInfo. The method returns only a status int, so any
  /// device details can reach the caller only through the DeviceInfo object whose handle was
  /// passed.
  /// </summary>
  public static int GetSystemInfo(TPSADeviceInfo DeviceInfo) {
    int ret = PageScanApiPINVOKE.GetSystemInfo(TPSADeviceInfo.getCPtr(DeviceInfo));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// DeviceInfoFlags is an out uint, so it is assigned even when the status code reports failure.
  /// Check the return value before trusting it.
  /// </summary>
  public static int GetSystemInfoFlags(out uint DeviceInfoFlags) {
    int ret = PageScanApiPINVOKE.GetSystemInfoFlags(out DeviceInfoFlags);
    return ret;
  }

  /// <summary>
  /// Both ids come back as out ints alongside the status code.
  /// </summary>
  public static int GetSystemVidPid(out int Vid, out int Pid) {
    int ret = PageScanApiPINVOKE.GetSystemVidPid(out Vid, out Pid);
    return ret;
  }

  public static int GetDeviceType() {
    int ret = PageScanApiPINVOKE.GetDeviceType();
    return ret;
  }

  /// <summary>
  /// Pixel densities come back per meter. To get dots per inch, multiply by 0.0254. For example,
  /// 11811 pixels per meter times 0.0254 is about 300.
  /// </summary>
  public static int GetResolutionInfo(uint Resolution, out int ImageWidth, out int ImageHeight, out int PixelPerMeterX, out int PixelPerMeterY) {
    int ret = PageScanApiPINVOKE.GetResolutionInfo(Resolution, out ImageWidth, out ImageHeight, out PixelPerMeterX, out PixelPerMeterY);
    return ret;
  }

  /// <summary>
  /// The slu and slc values are bytes. The slc bytes match the byte color argument of
  /// SetExtStatusLED.
  /// </summary>
  public static byte sluPermanent {
    get {
      byte ret = PageScanApiPINVOKE.sluPermanent_get();
      return ret;
    } 
  }

  public static byte sluFlashing {
    get {
      byte ret = PageScanApiPINVOKE.sluFlashing_get();
      return ret;
    } 
  }

  public static byte slcBlack {
    get {
      byte ret = PageScanApiPINVOKE.slcBlack_get();
      return ret;
    } 
  }

  public static byte slcRed {
    get {
      byte ret = PageScanApiPINVOKE.slcRed_get();
      return ret;
    } 
  }

  public static byte slcGreen {
    get {
      byte ret = PageScanApiPINVOKE.slcGreen_get();
      return ret;
    } 
  }

  public static byte slcYellow {
    get {
      byte ret = PageScanApiPINVOKE.slcYellow_get();
      return ret;
    } 
  }

  public static byte slcBlue {
    get {
      byte ret = PageScanApiPINVOKE.slcBlue_get();
      return ret;
    } 
  }

  public static byte slcPurple {
    get {
      byte ret = PageScanApiPINVOKE.slcPurple_get();
      return ret;
    } 
  }

  public static byte slcTurquise {
    get {
      byte ret = PageScanApiPINVOKE.slcTurquise_get();
      return ret;
    } 
  }

  public static byte slcwhite {
    get {
      byte ret = PageScanApiPINVOKE.slcwhite_get();
      return ret;
    } 
  }

  /// <summary>
  /// An int like the Duration argument of UseExtStatusLED, fetched through PageScanApiPINVOKE on
  /// each read.
  /// </summary>
  public static int INFINITE_DURATION_STATUSLED {
    get {
      int ret = PageScanApiPINVOKE.INFINITE_DURATION_STATUSLED_get();
      return ret;
    } 
  }

  /// <summary>
  /// ActiveState selects which settings are addressed. The settings object goes across as a getCPtr
  /// handle, followed by the pending-exception check shared by every settings call here.
  /// </summary>
  public static int SetStatusLEDSettings(bool ActiveState, TPSAStatusLEDSettings StatusLEDSetting) {
    int ret = PageScanApiPINVOKE.SetStatusLEDSettings(ActiveState, TPSAStatusLEDSettings.getCPtr(StatusLEDSetting));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes the same arguments as SetStatusLEDSettings. Because only a status int is returned,
  /// settings read back can arrive only through the StatusLEDSetting object passed in.
  /// </summary>
  public static int GetStatusLEDSettings(bool ActiveState, TPSAStatusLEDSettings StatusLEDSetting) {
    int ret = PageScanApiPINVOKE.GetStatusLEDSettings(ActiveState, TPSAStatusLEDSettings.getCPtr(StatusLEDSetting));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// A bool switch passed straight through, with no settings object and hence no pending-exception
  /// check.
  /// </summary>
  public static int UseStatusLED(bool Enabled) {
    int ret = PageScanApiPINVOKE.UseStatusLED(Enabled);
    return ret;
  }

  /// <summary>
  /// color is a byte, so the slc properties can be passed without conversion.
  /// </summary>
  public static int SetExtStatusLED(byte color) {
    int ret = PageScanApiPINVOKE.SetExtStatusLED(color);
    return ret;
  }

  /// <summary>
  /// Duration is an int and can take INFINITE_DURATION_STATUSLED, read through the property above
  /// rather than as a literal.
  /// </summary>
  public static int UseExtStatusLED(bool Enabled, bool UseGreen, int Duration) {
    int ret = PageScanApiPINVOKE.UseExtStatusLED(Enabled, UseGreen, Duration);
    return ret;
  }

  /// <summary>
  /// Four methods use TPSABuzzerSettings: a set and a get for the built-in buzzer and a set and a
  /// get for the external one. Each converts with getCPtr and rethrows a pending exception after
  /// the call.
  /// </summary>
  public static int SetBuzzerSettings(TPSABuzzerSettings BuzzerSettings) {
    int ret = PageScanApiPINVOKE.SetBuzzerSettings(TPSABuzzerSettings.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int GetBuzzerSettings(TPSABuzzerSettings BuzzerSettings) {
    int ret = PageScanApiPINVOKE.GetBuzzerSettings(TPSABuzzerSettings.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same object type as SetBuzzerSettings, routed to a separate native entry point for the
  /// external buzzer.
  /// </summary>
  public static int SetExtBuzzerSettings(TPSABuzzerSettings BuzzerSettings) {
    int ret = PageScanApiPINVOKE.SetExtBuzzerSettings(TPSABuzzerSettings.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int GetExtBuzzerSettings(TPSABuzzerSettings BuzzerSettings) {
    int ret = PageScanApiPINVOKE.GetExtBuzzerSettings(TPSABuzzerSettings.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The 2 variants repeat the four buzzer calls with TPSABuzzerSettings2. A caller picks one
  /// object type per call, because each entry point accepts only its own wrapper.
  /// </summary>
  public static int SetBuzzerSettings2(TPSABuzzerSettings2 BuzzerSettings) {
    int ret = PageScanApiPINVOKE.SetBuzzerSettings2(TPSABuzzerSettings2.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int GetBuzzerSettings2(TPSABuzzerSettings2 BuzzerSettings) {
    int ret = PageScanApiPINVOKE.GetBuzzerSettings2(TPSABuzzerSettings2.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int SetExtBuzzerSettings2(TPSABuzzerSettings2 BuzzerSettings) {
    int ret = PageScanApiPINVOKE.SetExtBuzzerSettings2(TPSABuzzerSettings2.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int GetExtBuzzerSettings2(TPSABuzzerSettings2 BuzzerSettings) {
    int ret = PageScanApiPINVOKE.GetExtBuzzerSettings2(TPSABuzzerSettings2.getCPtr(BuzzerSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes no arguments, so whatever it does depends on settings passed earlier through the buzzer
  /// settings calls or held natively.
  /// </summary>
  public static int UseBuzzer() {
    int ret = PageScanApiPINVOKE.UseBuzzer();
    return ret;
  }

  /// <summary>
  /// The external counterpart of UseBuzzer, also argument-free.
  /// </summary>
  public static int UseExtBuzzer() {
    int ret = PageScanApiPINVOKE.UseExtBuzzer();
    return ret;
  }

  /// <summary>
  /// The wfdm values are ints read through PageScanApiPINVOKE each time.
  /// </summary>
  public static int wfdmAuto {
    get {
      int ret = PageScanApiPINVOKE.wfdmAuto_get();
      return ret;
    } 
  }

  public static int wfdmManual {
    get {
      int ret = PageScanApiPINVOKE.wfdmManual_get();
      return ret;
    } 
  }

  /// <summary>
  /// Reports both an OCR result code and MrzBufferSize. GetOcrOutputDevice then takes a buffer
  /// together with a size value of the same type.
  /// </summary>
  public static int ReadOcrDevice(out int OcrResult, out uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.ReadOcrDevice(out OcrResult, out MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// The size is passed beside the array without being compared to MrzBuffer.Length. Using the
  /// MrzBufferSize reported by ReadOcrDevice keeps the two in step.
  /// </summary>
  public static int GetOcrOutputDevice(byte[] MrzBuffer, uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.GetOcrOutputDevice(MrzBuffer, MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// TouchUp and TouchDown are ints read through PageScanApiPINVOKE.
  /// </summary>
  public static int TouchUp {
    get {
      int ret = PageScanApiPINVOKE.TouchUp_get();
      return ret;
    } 
  }

  public static int TouchDown {
    get {
      int ret = PageScanApiPINVOKE.TouchDown_get();
      return ret;
    } 
  }

  /// <summary>
  /// Takes no arguments and returns only a status code. Image, OCR, barcode and MSR results are
  /// each fetched through their own calls below.
  /// </summary>
  public static int Scan() {
    int ret = PageScanApiPINVOKE.Scan();
    return ret;
  }

  /// <summary>
  /// Two results come back: the int status and the DocInPlace flag. DocInPlace is meaningful only
  /// when the status matches psaSuccess.
  /// </summary>
  public static int IsDocumentPresent(out bool DocInPlace) {
    int ret = PageScanApiPINVOKE.IsDocumentPresent(out DocInPlace);
    return ret;
  }

  /// <summary>
  /// Returns the same pair as IsDocumentPresent from a single native call.
  /// </summary>
  public static int ScanAndCheck(out bool DocInPlace) {
    int ret = PageScanApiPINVOKE.ScanAndCheck(out DocInPlace);
    return ret;
  }

  /// <summary>
  /// The sf values are uints read on each access.
  /// </summary>
  public static uint sfNone {
    get {
      uint ret = PageScanApiPINVOKE.sfNone_get();
      return ret;
    } 
  }

  public static uint sfUse {
    get {
      uint ret = PageScanApiPINVOKE.sfUse_get();
      return ret;
    } 
  }

  public static uint sfAmbientLightElimination {
    get {
      uint ret = PageScanApiPINVOKE.sfAmbientLightElimination_get();
      return ret;
    } 
  }

  /// <summary>
  /// The plain and Ex settings calls use different wrapper types. Each passes a getCPtr handle and
  /// then rethrows any pending exception.
  /// </summary>
  public static int SetScanSettings(TPSAScanSettings ScanSettings) {
    int ret = PageScanApiPINVOKE.SetScanSettings(TPSAScanSettings.getCPtr(ScanSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int SetScanSettingsEx(TPSAScanSettingsEx ScanSettings) {
    int ret = PageScanApiPINVOKE.SetScanSettingsEx(TPSAScanSettingsEx.getCPtr(ScanSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The getters mirror the setters. Results come back through the passed object, since the return
  /// value is only a status code.
  /// </summary>
  public static int GetScanSettings(TPSAScanSettings ScanSettings) {
    int ret = PageScanApiPINVOKE.GetScanSettings(TPSAScanSettings.getCPtr(ScanSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int GetScanSettingsEx(TPSAScanSettingsEx ScanSettings) {
    int ret = PageScanApiPINVOKE.GetScanSettingsEx(TPSAScanSettingsEx.getCPtr(ScanSettings));
    if (PageScanApiPINVOKE.SWIGPendingException.Pending) throw PageScanApiPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The io values are ints, the same type as the ImageOptimize argument of every Prepare image
  /// call.
  /// </summary>
  public static int ioNone {
    get {
      int ret = PageScanApiPINVOKE.ioNone_get();
      return ret;
    } 
  }

  public static int ioStitching {
    get {
      int ret = PageScanApiPINVOKE.ioStitching_get();
      return ret;
    } 
  }

  public static int ioBest {
    get {
      int ret = PageScanApiPINVOKE.ioBest_get();
      return ret;
    } 
  }

  /// <summary>
  /// Dimensions, bit depth and buffer size come back together. For example, 1000 x 800 at 24 bits
  /// per pixel is 2,400,000 bytes of pixel data, but GetRawImage should be given the
  /// ImageBufferSize reported here rather than a recomputed figure.
  /// </summary>
  public static int PrepareRawImage(int LightSource, int ImageOptimize, out int ImageWidth, out int ImageHeight, out int BitsPerPixel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareRawImage(LightSource, ImageOptimize, out ImageWidth, out ImageHeight, out BitsPerPixel, out ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// Same out parameters as PrepareRawImage, sent to a separate native entry point for the facial
  /// image.
  /// </summary>
  public static int PrepareRawFacialImage(int LightSource, int ImageOptimize, out int ImageWidth, out int ImageHeight, out int BitsPerPixel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareRawFacialImage(LightSource, ImageOptimize, out ImageWidth, out ImageHeight, out BitsPerPixel, out ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// Same out parameters again, for the clipped document image.
  /// </summary>
  public static int PrepareRawClippedDocumentImage(int LightSource, int ImageOptimize, out int ImageWidth, out int ImageHeight, out int BitsPerPixel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareRawClippedDocumentImage(LightSource, ImageOptimize, out ImageWidth, out ImageHeight, out BitsPerPixel, out ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// The buffer and its size are passed separately with no length check here. Allocate ImageBuffer
  /// from the size reported by the preceding Prepare call.
  /// </summary>
  public static int GetRawImage(byte[] ImageBuffer, uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.GetRawImage(ImageBuffer, ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// The BMP Prepare calls return only a buffer size, with no dimensions. Width and height are not
  /// reported separately for this format.
  /// </summary>
  public static int PrepareBmpImage(int LightSource, int ImageOptimize, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareBmpImage(LightSource, ImageOptimize, out ImageBufferSize);
    return ret;
  }

  public static int PrepareBmpFacialImage(int LightSource, int ImageOptimize, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareBmpFacialImage(LightSource, ImageOptimize, out ImageBufferSize);
    return ret;
  }

  public static int PrepareBmpClippedDocumentImage(int LightSource, int ImageOptimize, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareBmpClippedDocumentImage(LightSource, ImageOptimize, out ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// Takes the buffer plus the size reported by a BMP Prepare call. The size is not checked against
  /// ImageBuffer.Length.
  /// </summary>
  public static int GetBmpImage(byte[] ImageBuffer, uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.GetBmpImage(ImageBuffer, ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// JpegQuality is a short passed through unchanged. No range is enforced on this side.
  /// </summary>
  public static int PrepareJpegImage(int LightSource, int ImageOptimize, short JpegQuality, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareJpegImage(LightSource, ImageOptimize, JpegQuality, out ImageBufferSize);
    return ret;
  }

  public static int PrepareJpegFacialImage(int LightSource, int ImageOptimize, short JpegQuality, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareJpegFacialImage(LightSource, ImageOptimize, JpegQuality, out ImageBufferSize);
    return ret;
  }

  public static int PrepareJpegClippedDocumentImage(int LightSource, int ImageOptimize, short JpegQuality, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PrepareJpegClippedDocumentImage(LightSource, ImageOptimize, JpegQuality, out ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// Matches the JPEG Prepare calls the same way GetBmpImage matches the BMP ones.
  /// </summary>
  public static int GetJpegImage(byte[] ImageBuffer, uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.GetJpegImage(ImageBuffer, ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// CompressionLevel is a short forwarded as is. The PNG calls follow the same prepare-then-get
  /// shape as the other formats.
  /// </summary>
  public static int PreparePngImage(int LightSource, int ImageOptimize, short CompressionLevel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PreparePngImage(LightSource, ImageOptimize, CompressionLevel, out ImageBufferSize);
    return ret;
  }

  public static int PreparePngFacialImage(int LightSource, int ImageOptimize, short CompressionLevel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PreparePngFacialImage(LightSource, ImageOptimize, CompressionLevel, out ImageBufferSize);
    return ret;
  }

  public static int PreparePngClippedDocumentImage(int LightSource, int ImageOptimize, short CompressionLevel, out uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.PreparePngClippedDocumentImage(LightSource, ImageOptimize, CompressionLevel, out ImageBufferSize);
    return ret;
  }

  public static int GetPngImage(byte[] ImageBuffer, uint ImageBufferSize) {
    int ret = PageScanApiPINVOKE.GetPngImage(ImageBuffer, ImageBufferSize);
    return ret;
  }

  /// <summary>
  /// Returns both MrzLength and MrzBufferSize. They are separate out values, so the buffer size is
  /// not assumed equal to the text length.
  /// </summary>
  public static int ReadOcr(out int OcrResult, out int MrzLength, out uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.ReadOcr(out OcrResult, out MrzLength, out MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// The Pc variant reports no MrzLength, only a result code and a buffer size for GetOcrOutputPc.
  /// </summary>
  public static int ReadOcrPc(out int OcrResult, out uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.ReadOcrPc(out OcrResult, out MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// Pairs with ReadOcrPc. The size argument is passed through unchecked.
  /// </summary>
  public static int GetOcrOutputPc(byte[] MrzBuffer, uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.GetOcrOutputPc(MrzBuffer, MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// Pairs with ReadOcr. Pass the MrzBufferSize that ReadOcr reported.
  /// </summary>
  public static int GetOcrOutput(byte[] MrzBuffer, uint MrzBufferSize) {
    int ret = PageScanApiPINVOKE.GetOcrOutput(MrzBuffer, MrzBufferSize);
    return ret;
  }

  /// <summary>
  /// BarcodeFound says whether there is data at all. The length and buffer size then tell
  /// GetBarcodeOutput how much to expect.
  /// </summary>
  public static int ReadBarcode(out bool BarcodeFound, out int BarcodeLength, out uint BarcodeBufferSize) {
    int ret = PageScanApiPINVOKE.ReadBarcode(out BarcodeFound, out BarcodeLength, out BarcodeBufferSize);
    return ret;
  }

  public static int GetBarcodeOutput(byte[] BarcodeBuffer, uint BarcodeBufferSize) {
    int ret = PageScanApiPINVOKE.GetBarcodeOutput(BarcodeBuffer, BarcodeBufferSize);
    return ret;
  }

  /// <summary>
  /// Same three-value shape as ReadBarcode, for MSR data consumed by GetMsrOutput.
  /// </summary>
  public static int ReadMsr(out bool MsrFound, out int MsrLength, out uint MsrBufferSize) {
    int ret = PageScanApiPINVOKE.ReadMsr(out MsrFound, out MsrLength, out MsrBufferSize);
    return ret;
  }

  public static int GetMsrOutput(byte[] MsrBuffer, uint MsrBufferSize) {
    int ret = PageScanApiPINVOKE.GetMsrOutput(MsrBuffer, MsrBufferSize);
    return ret;
  }

  /// <summary>
  /// The string is marshalled by PageScanApiPINVOKE, and only a status code comes back.
  /// </summary>
  public static int SetDisplayText(string DisplayText) {
    int ret = PageScanApiPINVOKE.SetDisplayText(DisplayText);
    return ret;
  }

  /// <summary>
  /// Page and Position address a stored image slot. ClearDisplayImage and ShowDisplayImage take the
  /// same two values to refer back to it.
  /// </summary>
  public static int StoreDisplayImage(uint Page, uint Position, byte[] ImageBuffer, uint Width, uint Height) {
    int ret = PageScanApiPINVOKE.StoreDisplayImage(Page, Position, ImageBuffer, Width, Height);
    return ret;
  }

  public static int ClearDisplayImage(uint Page, uint Position) {
    int ret = PageScanApiPINVOKE.ClearDisplayImage(Page, Position);
    return ret;
  }

  /// <summary>
  /// Shows an image by its Page and Position pair and passes no pixel data.
  /// </summary>
  public static int ShowDisplayImage(uint Page, uint Position) {
    int ret = PageScanApiPINVOKE.ShowDisplayImage(Page, Position);
    return ret;
  }

  /// <summary>
  /// Takes the pixels, Width and Height directly instead of a stored Page and Position pair.
  /// </summary>
  public static int ShowDisplayImageNoStore(byte[] ImageBuffer, uint Width, uint Height) {
    int ret = PageScanApiPINVOKE.ShowDisplayImageNoStore(ImageBuffer, Width, Height);
    return ret;
  }

  /// <summary>
  /// The reported width and height are the values to compare against the Width and Height arguments
  /// of the image calls.
  /// </summary>
  public static int GetDisplayDimensions(out uint DisplayWidth, out uint DisplayHeight) {
    int ret = PageScanApiPINVOKE.GetDisplayDimensions(out DisplayWidth, out DisplayHeight);
    return ret;
  }

  /// <summary>
  /// Combines a stored-image reference with a text string in one native call.
  /// </summary>
  public static int ShowDisplayImageAndText(uint Page, uint Position, string Text) {
    int ret = PageScanApiPINVOKE.ShowDisplayImageAndText(Page, Position, Text);
    return ret;
  }

  public static int ShowDisplayImageNoStoreAndText(byte[] ImageBuffer, uint Width, uint Height, string Text) {
    int ret = PageScanApiPINVOKE.ShowDisplayImageNoStoreAndText(ImageBuffer, Width, Height, Text);
    return ret;
  }

  /// <summary>
  /// Unlike IsDocumentPresent, this takes a Light argument of the int type used by the ls values.
  /// </summary>
  public static int CheckDocumentPresentPc(int Light, out bool DocInPlace) {
    int ret = PageScanApiPINVOKE.CheckDocumentPresentPc(Light, out DocInPlace);
    return ret;
  }

  /// <summary>
  /// Size is passed beside FontBuffer with no check against the array length.
  /// </summary>
  public static int SetDisplayFont(byte[] FontBuffer, uint Size) {
    int ret = PageScanApiPINVOKE.SetDisplayFont(FontBuffer, Size);
    return ret;
  }

  /// <summary>
  /// The handler object is converted with getCPtr and passed with MaxLevel. These Setup calls do
  /// not check for a pending exception, and this class keeps no reference to Handler.
  /// </summary>
  public static void SetupDebugHandler(DebugHandler Handler, int MaxLevel) {
    PageScanApiPINVOKE.SetupDebugHandler(DebugHandler.getCPtr(Handler), MaxLevel);
  }

  /// <summary>
  /// Each remaining Setup call passes a single handler handle for one kind of event and returns
  /// nothing, so registration failures are not reported here.
  /// </summary>
  public static void SetupOnDevicePlugHandler(OnDevicePlugHandler Handler) {
    PageScanApiPINVOKE.SetupOnDevicePlugHandler(OnDevicePlugHandler.getCPtr(Handler));
  }

  public static void SetupOnOcrHandler(OnOcrHandler Handler) {
    PageScanApiPINVOKE.SetupOnOcrHandler(OnOcrHandler.getCPtr(Handler));
  }

  public static void SetupOnMsrHandler(OnMsrHandler Handler) {
    PageScanApiPINVOKE.SetupOnMsrHandler(OnMsrHandler.getCPtr(Handler));
  }

  public static void SetupOnBcrHandler(OnBcrHandler Handler) {
    PageScanApiPINVOKE.SetupOnBcrHandler(OnBcrHandler.getCPtr(Handler));
  }

  public static void SetupOnDocHandler(OnDocHandler Handler) {
    PageScanApiPINVOKE.SetupOnDocHandler(OnDocHandler.getCPtr(Handler));
  }

  public static void SetupOnDocRemoveHandler(OnDocRemoveHandler Handler) {
    PageScanApiPINVOKE.SetupOnDocRemoveHandler(OnDocRemoveHandler.getCPtr(Handler));
  }

  public static void SetupOnTouchDisplayHandler(OnTouchDisplayHandler Handler) {
    PageScanApiPINVOKE.SetupOnTouchDisplayHandler(OnTouchDisplayHandler.getCPtr(Handler));
  }

  /// <summary>
  /// Returns text from the native side as a string. SetLastPSAError is the only call in this class
  /// that feeds it.
  /// </summary>
  public static string GetLastPSAErrorText() {
    string ret = PageScanApiPINVOKE.GetLastPSAErrorText();
    return ret;
  }

  /// <summary>
  /// The numeric partner of GetLastPSAErrorText, compared against the psa status properties.
  /// </summary>
  public static int GetLastPSAErrorValue() {
    int ret = PageScanApiPINVOKE.GetLastPSAErrorValue();
    return ret;
  }

}

}
