/*
 * Wraps a native record of API build and version values. Each property reads or writes the native
 * field directly through ApiIntfPINVOKE, so nothing is cached and every read reflects the native
 * object at that moment. The public constructor creates and owns the record, and Dispose frees it
 * at most once when owned.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class TAPIInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// With cMemoryOwn false, Dispose only detaches from the native object and never deletes it.
  /// </summary>
  internal TAPIInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TAPIInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TAPIInfo() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // After disposal the handle is zero, so any later property access passes a zero handle to
      // native code.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          ApiIntfPINVOKE.delete_TAPIInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The setter and getter each cross into native code on every call.
  /// </summary>
  public string CompileTime {
    set {
      ApiIntfPINVOKE.TAPIInfo_CompileTime_set(swigCPtr, value);
    } 
    get {
      string ret = ApiIntfPINVOKE.TAPIInfo_CompileTime_get(swigCPtr);
      return ret;
    } 
  }

  public string CompileDate {
    set {
      ApiIntfPINVOKE.TAPIInfo_CompileDate_set(swigCPtr, value);
    } 
    get {
      string ret = ApiIntfPINVOKE.TAPIInfo_CompileDate_get(swigCPtr);
      return ret;
    } 
  }

  public int APIVersion {
    set {
      ApiIntfPINVOKE.TAPIInfo_APIVersion_set(swigCPtr, value);
    } 
    get {
      int ret = ApiIntfPINVOKE.TAPIInfo_APIVersion_get(swigCPtr);
      return ret;
    } 
  }

  public int APINumber {
    set {
      ApiIntfPINVOKE.TAPIInfo_APINumber_set(swigCPtr, value);
    } 
    get {
      int ret = ApiIntfPINVOKE.TAPIInfo_APINumber_get(swigCPtr);
      return ret;
    } 
  }

  public TAPIInfo() : this(ApiIntfPINVOKE.new_TAPIInfo(), true) {
  }

}

}
