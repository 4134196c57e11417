/*
 * Wraps a native buzzer settings object behind a HandleRef. Every property get or set goes
 * straight to the native object through a PINVOKE call, so nothing is cached on the C# side. The
 * public constructor creates an owned native object, which Dispose frees once.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class TPSABuzzerSettings2 : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSABuzzerSettings2(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSABuzzerSettings2 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSABuzzerSettings2() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      // Ownership is cleared before the delete and the handle is zeroed after it, so a repeated
      // Dispose or the finalizer never frees twice.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSABuzzerSettings2(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Volume is a byte, so only values from 0 to 255 can be passed.
  /// </summary>
  public byte Volume {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_Volume_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_Volume_set(swigCPtr, value); } } 

  public int Duration {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_Duration_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_Duration_set(swigCPtr, value); } } 

  public int HighTime {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_HighTime_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_HighTime_set(swigCPtr, value); } } 

  public int LowTime {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_LowTime_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_LowTime_set(swigCPtr, value); } } 

  public TPSABuzzerSettings2() : this(PageScanApiPINVOKE.new_TPSABuzzerSettings2(), true) { }
}

}
