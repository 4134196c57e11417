/*
 * Exposes status LED settings kept in a native structure: an enable flag, color and usage as
 * bytes, and duration, high and low times as unsigned ints. Every property access goes straight to
 * a native getter or setter on the held pointer, so a write is visible to native code at once and
 * nothing is cached. Objects built with the public constructor own the structure. The internal
 * constructor can wrap one without owning it, and in that case Dispose only forgets the pointer.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class TPSAStatusLEDSettings : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSAStatusLEDSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSAStatusLEDSettings obj) {
    // Null maps to a zero handle instead of throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAStatusLEDSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle marks a disposed wrapper, so later Dispose calls, including the finalizer's,
      // do nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAStatusLEDSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool Enabled {
    set {
      PageScanApiPINVOKE.TPSAStatusLEDSettings_Enabled_set(swigCPtr, value);
    } 
    get {
      bool ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_Enabled_get(swigCPtr);
      return ret;
    } 
  }

  public byte Color {
    set {
      // The byte type limits values to 0–255 before they reach native code.
      PageScanApiPINVOKE.TPSAStatusLEDSettings_Color_set(swigCPtr, value);
    } 
    get {
      byte ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_Color_get(swigCPtr);
      return ret;
    } 
  }

  public byte Usage {
    set {
      PageScanApiPINVOKE.TPSAStatusLEDSettings_Usage_set(swigCPtr, value);
    } 
    get {
      byte ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_Usage_get(swigCPtr);
      return ret;
    } 
  }

  public uint Duration {
    set {
      PageScanApiPINVOKE.TPSAStatusLEDSettings_Duration_set(swigCPtr, value);
    } 
    get {
      uint ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_Duration_get(swigCPtr);
      return ret;
    } 
  }

  public uint HighTime {
    set {
      PageScanApiPINVOKE.TPSAStatusLEDSettings_HighTime_set(swigCPtr, value);
    } 
    get {
      uint ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_HighTime_get(swigCPtr);
      return ret;
    } 
  }

  public uint LowTime {
    set {
      PageScanApiPINVOKE.TPSAStatusLEDSettings_LowTime_set(swigCPtr, value);
    } 
    get {
      uint ret = PageScanApiPINVOKE.TPSAStatusLEDSettings_LowTime_get(swigCPtr);
      return ret;
    } 
  }

  public TPSAStatusLEDSettings() : this(PageScanApiPINVOKE.new_TPSAStatusLEDSettings(), true) {
  }

}

}
