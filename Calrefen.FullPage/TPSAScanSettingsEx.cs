/*
 * Uses the same wrapper shape as TPSAScanSettings, for the extended struct. Properties forward
 * each field read or write through PageScanApiPINVOKE. Dispose, also reached from the finalizer,
 * frees the native struct only when swigCMemOwn is set.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Extended scan settings. Unlike TPSAScanSettings, the light fields here are uint rather than
/// bool, and ScanFlags is added.
/// </summary>
public class TPSAScanSettingsEx : IDisposable
{
  private HandleRef swigCPtr;
  /// <summary>
  /// True only for wrappers built by the public constructor or given true. Dispose clears it before
  /// the delete call, so the struct is freed once, and a wrapper given false never frees its
  /// pointer.
  /// </summary>
  protected bool swigCMemOwn;

  internal TPSAScanSettingsEx(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSAScanSettingsEx obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAScanSettingsEx() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      // A zero handle means the wrapper is already disposed, so later Dispose calls skip the
      // delete. SuppressFinalize runs either way, so the finalizer does not repeat the work.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAScanSettingsEx(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public uint ScanIRLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanIRLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanIRLight_set(swigCPtr, value); } } 

  public uint ScanUvOnlyLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUvOnlyLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUvOnlyLight_set(swigCPtr, value); } } 

  public uint ScanUV3Light {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUV3Light_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUV3Light_set(swigCPtr, value); } } 

  public uint ScanVisibleLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanVisibleLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanVisibleLight_set(swigCPtr, value); } } 

  public uint Resolution {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_Resolution_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_Resolution_set(swigCPtr, value); } } 

  /// <summary>
  /// ScanFlags has no counterpart in TPSAScanSettings, so it must be set on its own when the other
  /// values are taken from that type.
  /// </summary>
  public uint ScanFlags {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanFlags_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanFlags_set(swigCPtr, value); } } 

  /// <summary>
  /// Allocates a new native struct owned by this wrapper.
  /// </summary>
  public TPSAScanSettingsEx() : this(PageScanApiPINVOKE.new_TPSAScanSettingsEx(), true) { }
}

}
