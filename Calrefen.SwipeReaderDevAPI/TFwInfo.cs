/*
 * Wraps a native record holding two strings and two integers, and each property reads or writes
 * one field through an ApiIntfPINVOKE call. The wrapper deletes the native record on Dispose or
 * finalization, but only when it owns that record.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class TFwInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object; when it is false, Dispose only
  /// drops the handle.
  /// </summary>
  internal TFwInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TFwInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer reuses Dispose, so an owning instance that was never disposed still deletes its
  /// native object when collected.
  /// </summary>
  ~TFwInfo() {
    Dispose();
  }

  /// <summary>
  /// Clearing swigCMemOwn before the delete and zeroing the handle afterwards mean a second call
  /// finds a zero handle and skips the delete; the lock serializes concurrent calls.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          ApiIntfPINVOKE.delete_TFwInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every call, including when the handle is already zero, so the finalizer never
      // calls Dispose again.
      GC.SuppressFinalize(this);
    }
  }

  public string CompileTime {
    set {
      ApiIntfPINVOKE.TFwInfo_CompileTime_set(swigCPtr, value);
    } 
    get {
      string ret = ApiIntfPINVOKE.TFwInfo_CompileTime_get(swigCPtr);
      return ret;
    } 
  }

  public string CompileDate {
    set {
      ApiIntfPINVOKE.TFwInfo_CompileDate_set(swigCPtr, value);
    } 
    get {
      string ret = ApiIntfPINVOKE.TFwInfo_CompileDate_get(swigCPtr);
      return ret;
    } 
  }

  public int FirmwareVersion {
    set {
      ApiIntfPINVOKE.TFwInfo_FirmwareVersion_set(swigCPtr, value);
    } 
    get {
      int ret = ApiIntfPINVOKE.TFwInfo_FirmwareVersion_get(swigCPtr);
      return ret;
    } 
  }

  public int FirmwareNumber {
    set {
      ApiIntfPINVOKE.TFwInfo_FirmwareNumber_set(swigCPtr, value);
    } 
    get {
      int ret = ApiIntfPINVOKE.TFwInfo_FirmwareNumber_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a new native object and passes true, so this wrapper owns it and Dispose will delete
  /// it.
  /// </summary>
  public TFwInfo() : this(ApiIntfPINVOKE.new_TFwInfo(), true) {
  }

}

}
