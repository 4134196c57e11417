/*
 * Wraps one native scan-settings struct in a managed object, which holds only the pointer and an
 * ownership flag. Each property reads or writes one field of that struct through
 * PageScanApiPINVOKE. Dispose, which the finalizer also runs, frees the struct only when this
 * wrapper owns it, and then zeroes the pointer.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The light fields are bool here and uint in TPSAScanSettingsEx, so values cannot be copied
/// between the two types without conversion.
/// </summary>
public class TPSAScanSettings : IDisposable
{
  /// <summary>
  /// Kept as a HandleRef so this wrapper can't be collected while a native call is using the
  /// pointer. After Dispose it is zero, and the properties then pass a null pointer to native code.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSAScanSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so native code receives a null pointer instead of the
  /// call throwing a managed null-reference exception.
  /// </summary>
  internal static HandleRef getCPtr(TPSAScanSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAScanSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAScanSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool ScanIRLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanIRLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanIRLight_set(swigCPtr, value); } } 

  public bool ScanUvOnlyLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanUvOnlyLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanUvOnlyLight_set(swigCPtr, value); } } 

  public bool ScanUV3Light {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanUV3Light_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanUV3Light_set(swigCPtr, value); } } 

  public bool ScanVisibleLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanVisibleLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanVisibleLight_set(swigCPtr, value); } } 

  public uint Resolution {  get { return PageScanApiPINVOKE.TPSAScanSettings_Resolution_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_Resolution_set(swigCPtr, value); } } 

  /// <summary>
  /// Allocates a new native struct owned by this wrapper.
  /// </summary>
  public TPSAScanSettings() : this(PageScanApiPINVOKE.new_TPSAScanSettings(), true) { }
}

}
