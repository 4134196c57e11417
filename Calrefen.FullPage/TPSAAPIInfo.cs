/*
 * Exposes a native API-information record (compile date and time, a version and a number) as
 * properties. Each getter and setter is a separate native call on the held pointer, so nothing is
 * cached on the managed side. Instances made with the public constructor own their native record,
 * and Dispose frees it once and then zeroes the handle.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class TPSAAPIInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSAAPIInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSAAPIInfo obj) {
    // A null wrapper maps to a zero handle rather than throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAAPIInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Only owned records are deleted; for a borrowed one the pointer is just forgotten.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAAPIInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Suppressing finalization here keeps the finalizer from running Dispose a second time.
      GC.SuppressFinalize(this);
    }
  }

  public string CompileDate {
    set {
      PageScanApiPINVOKE.TPSAAPIInfo_CompileDate_set(swigCPtr, value);
    } 
    get {
      string ret = PageScanApiPINVOKE.TPSAAPIInfo_CompileDate_get(swigCPtr);
      return ret;
    } 
  }

  public string CompileTime {
    set {
      PageScanApiPINVOKE.TPSAAPIInfo_CompileTime_set(swigCPtr, value);
    } 
    get {
      string ret = PageScanApiPINVOKE.TPSAAPIInfo_CompileTime_get(swigCPtr);
      return ret;
    } 
  }

  public int Version {
    set {
      PageScanApiPINVOKE.TPSAAPIInfo_Version_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSAAPIInfo_Version_get(swigCPtr);
      return ret;
    } 
  }

  public int Number {
    set {
      PageScanApiPINVOKE.TPSAAPIInfo_Number_set(swigCPtr, value);
    } 
    get {
      int ret = PageScanApiPINVOKE.TPSAAPIInfo_Number_get(swigCPtr);
      return ret;
    } 
  }

  public TPSAAPIInfo() : this(PageScanApiPINVOKE.new_TPSAAPIInfo(), true) {
  }

}

}
