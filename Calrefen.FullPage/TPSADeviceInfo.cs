/*
 * Wraps a native device-information record so managed code can read and write its fields, with
 * each property getter and setter forwarding to a PageScanApiPINVOKE call on the held pointer. The
 * public constructor allocates a new native record and takes ownership of it, while the internal
 * constructor wraps an existing pointer with or without ownership. Dispose, called directly or
 * from the finalizer, deletes the native record only when owned and then clears the pointer.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class TPSADeviceInfo : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the duration of each native call, so the finalizer
  /// cannot free the record while a call is still using it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Dispose clears this flag before deleting, so a second Dispose call does not delete the record
  /// twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal TPSADeviceInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSADeviceInfo obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
    // failing here on a null reference.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases the record when the wrapper is collected without an explicit Dispose call.
  /// </summary>
  ~TPSADeviceInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSADeviceInfo(swigCPtr);
        }
        // The pointer is cleared even when not owned, so the wrapper stops referring to memory it
        // does not control.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Once released, nothing is left for the finalizer to do.
      GC.SuppressFinalize(this);
    }
  }

  public string CompileDate {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_CompileDate_set(swigCPtr, value);
    } 
    get {
      string ret = PageScanApiPINVOKE.TPSADeviceInfo_CompileDate_get(swigCPtr);
      return ret;
    } 
  }

  public string CompileTime {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_CompileTime_set(swigCPtr, value);
    } 
    get {
      string ret = PageScanApiPINVOKE.TPSADeviceInfo_CompileTime_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_UV {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_UV_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_UV_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_Color {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_Color_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_Color_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_Barcode {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_Barcode_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_Barcode_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_MSR {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_MSR_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_MSR_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_Display {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_Display_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_Display_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_ExtStatusLed {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_ExtStatusLed_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_ExtStatusLed_get(swigCPtr);
      return ret;
    } 
  }

  public bool Support_ExtBuzzer {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Support_ExtBuzzer_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSADeviceInfo_Support_ExtBuzzer_get(swigCPtr);
      return ret;
    } 
  }

  public int Version {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Version_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSADeviceInfo_Version_get(swigCPtr);
      return ret;
    } 
  }

  public int Number {
    set {
      PageScanApiPINVOKE.TPSADeviceInfo_Number_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSADeviceInfo_Number_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Ownership is true here, so Dispose will delete the record this call allocates.
  /// </summary>
  public TPSADeviceInfo() : this(PageScanApiPINVOKE.new_TPSADeviceInfo(), true) {
  }

}

}
