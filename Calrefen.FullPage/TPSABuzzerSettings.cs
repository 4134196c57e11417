/*
 * Holds buzzer settings in a native structure: an enable flag, a duration, and high and low times.
 * Each field is exposed as a property that reads or writes it through a native call. The managed
 * object stores only the pointer and an ownership flag. Objects made with the public constructor
 * own the structure and free it in Dispose or, failing that, in the finalizer.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class TPSABuzzerSettings : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSABuzzerSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    // HandleRef keeps this wrapper reachable for the length of each native call that passes it.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSABuzzerSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSABuzzerSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared and the pointer zeroed, so the structure is deleted at most once
        // even if Dispose runs again.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSABuzzerSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool Enabled {
    set {
      PageScanApiPINVOKE.TPSABuzzerSettings_Enabled_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSABuzzerSettings_Enabled_get(swigCPtr);
      return ret;
    } 
  }

  public int Duration {
    set {
      PageScanApiPINVOKE.TPSABuzzerSettings_Duration_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSABuzzerSettings_Duration_get(swigCPtr);
      return ret;
    } 
  }

  public int HighTime {
    set {
      PageScanApiPINVOKE.TPSABuzzerSettings_HighTime_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSABuzzerSettings_HighTime_get(swigCPtr);
      return ret;
    } 
  }

  public int LowTime {
    set {
      PageScanApiPINVOKE.TPSABuzzerSettings_LowTime_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSABuzzerSettings_LowTime_get(swigCPtr);
      return ret;
    } 
  }

  public TPSABuzzerSettings() : this(PageScanApiPINVOKE.new_TPSABuzzerSettings(), true) {
  }

}

}
