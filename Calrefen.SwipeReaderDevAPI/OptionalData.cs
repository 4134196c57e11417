/*
 * Holds a native object that is created and freed through ApiIntfPINVOKE, and exposes only
 * creation and disposal.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class OptionalData : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal OptionalData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OptionalData obj) {
    // A null wrapper maps to a zero handle.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OptionalData() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Frees the native object only if owned, then zeroes the handle so later calls, including
      // the finalizer's, do nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          ApiIntfPINVOKE.delete_OptionalData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public OptionalData() : this(ApiIntfPINVOKE.new_OptionalData(), true) {
  }

}

}
