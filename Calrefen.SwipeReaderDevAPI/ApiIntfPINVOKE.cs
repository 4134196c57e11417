/*
 * Declares the managed entry points into the native swipe-reader library; each static extern
 * method binds by EntryPoint to one exported function. There are three kinds of call. Getters
 * return integer constants such as the error codes. New, delete and field get/set functions let
 * managed wrappers own native structs through HandleRef. Device operations return bool. Callback
 * classes connect through the director_connect functions, which hand a managed delegate to native
 * code. Error details are read separately through GetLastErrorCode and the two GetErrorText
 * functions.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The class has no access modifier, so it is internal to the assembly. No member sets
/// CallingConvention or CharSet, so every call uses the platform default convention and ANSI string
/// marshalling. The library loads on the first call to any member, so a missing DLL or export
/// surfaces as DllNotFoundException or EntryPointNotFoundException at that call, not at startup.
/// </summary>
class ApiIntfPINVOKE {

  /// <summary>
  /// These getters read constants held in the native library on every call; nothing in this class
  /// caches them.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_API_VERSION_get")]
  public static extern int API_VERSION_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_API_NUMBER_get")]
  public static extern int API_NUMBER_get();

  /// <summary>
  /// Each MPR8200ERR_*_get returns one error-code constant held in the native library, so the
  /// numeric values live only there. Compare results from GetLastErrorCode against these getters at
  /// run time rather than copying literal numbers into managed code, since the two would no longer
  /// agree if the library's constants changed.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_UNDEFINED_get")]
  public static extern int MPR8200ERR_UNDEFINED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SUCCESS_get")]
  public static extern int MPR8200ERR_SUCCESS_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_DEVICE_NOT_FOUND_get")]
  public static extern int MPR8200ERR_DEVICE_NOT_FOUND_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_DEVICE_NOT_OPENED_get")]
  public static extern int MPR8200ERR_DEVICE_NOT_OPENED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_DEVICE_ALREADY_OPENED_get")]
  public static extern int MPR8200ERR_DEVICE_ALREADY_OPENED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_DEVICE_CANT_BE_CLOSED_get")]
  public static extern int MPR8200ERR_DEVICE_CANT_BE_CLOSED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SCAN_TIMEOUT_get")]
  public static extern int MPR8200ERR_SCAN_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SCAN_FAILED_get")]
  public static extern int MPR8200ERR_SCAN_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_RECOGNITION_REQUEST_TIMEOUT_get")]
  public static extern int MPR8200ERR_RECOGNITION_REQUEST_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_RECOGNITION_REQUEST_FAILED_get")]
  public static extern int MPR8200ERR_RECOGNITION_REQUEST_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_RECOGNITION_TRANSMIT_FAILED_get")]
  public static extern int MPR8200ERR_RECOGNITION_TRANSMIT_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETIMAGE_REQUEST_TIMEOUT_get")]
  public static extern int MPR8200ERR_GETIMAGE_REQUEST_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETIMAGE_REQUEST_FAILED_get")]
  public static extern int MPR8200ERR_GETIMAGE_REQUEST_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETIMAGE_TRANSMIT_FAILED_get")]
  public static extern int MPR8200ERR_GETIMAGE_TRANSMIT_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETCONFIG_REQUEST_TIMEOUT_get")]
  public static extern int MPR8200ERR_GETCONFIG_REQUEST_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETCONFIG_REQUEST_FAILED_get")]
  public static extern int MPR8200ERR_GETCONFIG_REQUEST_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETCONFIG_TRANSMIT_FAILED_get")]
  public static extern int MPR8200ERR_GETCONFIG_TRANSMIT_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETCONFIG_TIMEOUT_get")]
  public static extern int MPR8200ERR_SETCONFIG_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETCONFIG_FAILED_get")]
  public static extern int MPR8200ERR_SETCONFIG_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETCONFIG_TRANSMIT_FAILED_get")]
  public static extern int MPR8200ERR_SETCONFIG_TRANSMIT_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_RESET_TIMEOUT_get")]
  public static extern int MPR8200ERR_RESET_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_RESET_FAILED_get")]
  public static extern int MPR8200ERR_RESET_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWINFO_TIMEOUT_get")]
  public static extern int MPR8200ERR_FWINFO_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWINFO_FAILED_get")]
  public static extern int MPR8200ERR_FWINFO_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_TIMEOUT_get")]
  public static extern int MPR8200ERR_FWUPDATE_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_FAILED_get")]
  public static extern int MPR8200ERR_FWUPDATE_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_RECORD_FAILED_get")]
  public static extern int MPR8200ERR_FWUPDATE_RECORD_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_RECORD_TIMEOUT_get")]
  public static extern int MPR8200ERR_FWUPDATE_RECORD_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETDEVID_TIMEOUT_get")]
  public static extern int MPR8200ERR_GETDEVID_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETDEVID_FAILED_get")]
  public static extern int MPR8200ERR_GETDEVID_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETDEVID_TIMEOUT_get")]
  public static extern int MPR8200ERR_SETDEVID_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETDEVID_FAILED_get")]
  public static extern int MPR8200ERR_SETDEVID_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETLIGHTSOURCE_TIMEOUT_get")]
  public static extern int MPR8200ERR_GETLIGHTSOURCE_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_GETLIGHTSOURCE_FAILED_get")]
  public static extern int MPR8200ERR_GETLIGHTSOURCE_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETLIGHTSOURCE_TIMEOUT_get")]
  public static extern int MPR8200ERR_SETLIGHTSOURCE_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETLIGHTSOURCE_FAILED_get")]
  public static extern int MPR8200ERR_SETLIGHTSOURCE_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETIMAGE_TIMEOUT_get")]
  public static extern int MPR8200ERR_SETIMAGE_TIMEOUT_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETIMAGE_FAILED_get")]
  public static extern int MPR8200ERR_SETIMAGE_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_SETIMAGE_TRANSMIT_FAILED_get")]
  public static extern int MPR8200ERR_SETIMAGE_TRANSMIT_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_BUFFER_FAILED_get")]
  public static extern int MPR8200ERR_FWUPDATE_BUFFER_FAILED_get();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_MPR8200ERR_FWUPDATE_BUFFER_TIMEOUT_get")]
  public static extern int MPR8200ERR_FWUPDATE_BUFFER_TIMEOUT_get();

  /// <summary>
  /// The device operations below return only a bool. This int, compared with the MPR8200ERR
  /// constants above, is how a caller tells one failure from another.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetLastErrorCode")]
  public static extern int GetLastErrorCode();

  /// <summary>
  /// The StringBuilder is marshalled as a writable character buffer that the native side fills in
  /// place. The caller must therefore give it enough capacity before the call, or the text cannot
  /// fit.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetErrorText")]
  public static extern void GetErrorText(int jarg1, System.Text.StringBuilder jarg2, int jarg3);

  /// <summary>
  /// Each TAPIInfo_* set/get pair reads or writes one field of the native struct the HandleRef
  /// points to. String setters pass a converted copy of the managed string, and string getters
  /// return a new managed string copied from native memory, so changing the returned value leaves
  /// the struct unchanged.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_CompileTime_set")]
  public static extern void TAPIInfo_CompileTime_set(HandleRef jarg1, string jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_CompileTime_get")]
  public static extern string TAPIInfo_CompileTime_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_CompileDate_set")]
  public static extern void TAPIInfo_CompileDate_set(HandleRef jarg1, string jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_CompileDate_get")]
  public static extern string TAPIInfo_CompileDate_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_APIVersion_set")]
  public static extern void TAPIInfo_APIVersion_set(HandleRef jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_APIVersion_get")]
  public static extern int TAPIInfo_APIVersion_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_APINumber_set")]
  public static extern void TAPIInfo_APINumber_set(HandleRef jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TAPIInfo_APINumber_get")]
  public static extern int TAPIInfo_APINumber_get(HandleRef jarg1);

  /// <summary>
  /// The raw pointer from new_TAPIInfo is freed only by delete_TAPIInfo, and each pointer must be
  /// deleted exactly once. This is the same ownership rule the scan-settings wrappers keep with
  /// swigCMemOwn.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_new_TAPIInfo")]
  public static extern IntPtr new_TAPIInfo();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_delete_TAPIInfo")]
  public static extern void delete_TAPIInfo(HandleRef jarg1);

  /// <summary>
  /// Takes a HandleRef rather than a struct value, so the native function works on the memory at
  /// that address. The HandleRef also keeps its wrapper alive until the call returns.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetAPIVersion")]
  public static extern bool GetAPIVersion(HandleRef jarg1);

  /// <summary>
  /// A bool return is marshalled as a 4-byte Win32 BOOL by default, so any nonzero native result
  /// reads as true. The same applies to every bool-returning device call below.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_OpenDevice")]
  public static extern bool OpenDevice(int jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_CloseDevice")]
  public static extern bool CloseDevice();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_IsDeviceOpen")]
  public static extern bool IsDeviceOpen();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_Scan")]
  public static extern bool Scan();

  /// <summary>
  /// The Request* calls return values through out int parameters. These are passed as pointers to
  /// the caller's variables, and the native side writes into them.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_RequestRecognition")]
  public static extern bool RequestRecognition(out int jarg1);

  /// <summary>
  /// A byte[] is blittable, so the marshaller pins the array and passes a pointer to its first
  /// element. No length argument goes with it here, so the native side cannot learn the array's
  /// size from this call.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TransmitRecognition")]
  public static extern bool TransmitRecognition(byte[] jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_RequestImage")]
  public static extern bool RequestImage(out int jarg1, out int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TransmitImage")]
  public static extern bool TransmitImage(byte[] jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_RequestConfiguration")]
  public static extern bool RequestConfiguration(out int jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TransmitConfiguration")]
  public static extern bool TransmitConfiguration(byte[] jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateConfiguration")]
  public static extern bool UpdateConfiguration(byte[] jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_CompileTime_set")]
  public static extern void TFwInfo_CompileTime_set(HandleRef jarg1, string jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_CompileTime_get")]
  public static extern string TFwInfo_CompileTime_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_CompileDate_set")]
  public static extern void TFwInfo_CompileDate_set(HandleRef jarg1, string jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_CompileDate_get")]
  public static extern string TFwInfo_CompileDate_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_FirmwareVersion_set")]
  public static extern void TFwInfo_FirmwareVersion_set(HandleRef jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_FirmwareVersion_get")]
  public static extern int TFwInfo_FirmwareVersion_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_FirmwareNumber_set")]
  public static extern void TFwInfo_FirmwareNumber_set(HandleRef jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_TFwInfo_FirmwareNumber_get")]
  public static extern int TFwInfo_FirmwareNumber_get(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_new_TFwInfo")]
  public static extern IntPtr new_TFwInfo();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_delete_TFwInfo")]
  public static extern void delete_TFwInfo(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetFirmwareVersion")]
  public static extern bool GetFirmwareVersion(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetFirmwareVersionString")]
  public static extern string GetFirmwareVersionString();

  /// <summary>
  /// UpdateFirmware, UpdateFirmwareEx and UpdateFirmwareExDotNet share their first three
  /// parameters, and the Ex forms add two HandleRefs. A HandleRef built on IntPtr.Zero reaches
  /// native code as a null pointer for either of those.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateFirmware")]
  public static extern bool UpdateFirmware(byte[] jarg1, int jarg2, bool jarg3);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateFirmwareEx")]
  public static extern bool UpdateFirmwareEx(byte[] jarg1, int jarg2, bool jarg3, HandleRef jarg4, HandleRef jarg5);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetDeviceId")]
  public static extern bool GetDeviceId(out int jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_SetDeviceId")]
  public static extern bool SetDeviceId(int jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetLightSource")]
  public static extern bool GetLightSource(out int jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_SetLightSource")]
  public static extern bool SetLightSource(int jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_SendImageToDevice")]
  public static extern bool SendImageToDevice(byte[] jarg1, int jarg2, int jarg3);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_Reset")]
  public static extern bool Reset();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_SetupDebug")]
  public static extern void SetupDebug(HandleRef jarg1, int jarg2);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_delete_UpdateInfoHandler")]
  public static extern void delete_UpdateInfoHandler(HandleRef jarg1);

  /// <summary>
  /// Each handler event has two entry points. OnEvent dispatches virtually, so once a managed
  /// override is connected it reaches that override. The Explicit variant runs only the native base
  /// implementation. A managed override that wants the default behaviour must call the Explicit
  /// one, because calling OnEvent from inside the override would dispatch back to itself.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateInfoHandler_OnEvent")]
  public static extern int UpdateInfoHandler_OnEvent(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, HandleRef jarg6);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateInfoHandler_OnEventSwigExplicitUpdateInfoHandler")]
  public static extern int UpdateInfoHandler_OnEventSwigExplicitUpdateInfoHandler(HandleRef jarg1, int jarg2, int jarg3, int jarg4, int jarg5, HandleRef jarg6);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_new_UpdateInfoHandler")]
  public static extern IntPtr new_UpdateInfoHandler();

  /// <summary>
  /// The delegate becomes a native function pointer that the native object keeps, but the garbage
  /// collector does not track that pointer. Managed code must keep a reference to the delegate for
  /// as long as the native object can call it; otherwise a callback may run after the delegate has
  /// been collected.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateInfoHandler_director_connect")]
  public static extern void UpdateInfoHandler_director_connect(HandleRef jarg1, UpdateInfoHandler.SwigDelegateUpdateInfoHandler_0 delegate0);

  /// <summary>
  /// This class has no field accessors for OptionalData, so from managed code it can only be
  /// created and freed, and its pointer serves only as an opaque handle.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_new_OptionalData")]
  public static extern IntPtr new_OptionalData();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_delete_OptionalData")]
  public static extern void delete_OptionalData(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_UpdateFirmwareExDotNet")]
  public static extern bool UpdateFirmwareExDotNet(byte[] jarg1, int jarg2, bool jarg3, HandleRef jarg4, HandleRef jarg5);

  /// <summary>
  /// DebugHandler follows the same OnEvent, Explicit and director_connect pattern as
  /// UpdateInfoHandler, and its string arguments are marshalled as ANSI.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_delete_DebugHandler")]
  public static extern void delete_DebugHandler(HandleRef jarg1);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_DebugHandler_OnEvent")]
  public static extern void DebugHandler_OnEvent(HandleRef jarg1, int jarg2, string jarg3, int jarg4, string jarg5, string jarg6);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_DebugHandler_OnEventSwigExplicitDebugHandler")]
  public static extern void DebugHandler_OnEventSwigExplicitDebugHandler(HandleRef jarg1, int jarg2, string jarg3, int jarg4, string jarg5, string jarg6);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_new_DebugHandler")]
  public static extern IntPtr new_DebugHandler();

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_DebugHandler_director_connect")]
  public static extern void DebugHandler_director_connect(HandleRef jarg1, DebugHandler.SwigDelegateDebugHandler_0 delegate0);

  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_SetupDebugHandler")]
  public static extern void SetupDebugHandler(HandleRef jarg1, int jarg2);

  /// <summary>
  /// Returns the message as a managed string copied from native memory, so unlike GetErrorText the
  /// caller does not have to size a buffer first.
  /// </summary>
  [DllImport("MPR8200DevAPI.dll", EntryPoint="CSharp_GetErrorTextDotNet")]
  public static extern string GetErrorTextDotNet(int jarg1);

}

}
