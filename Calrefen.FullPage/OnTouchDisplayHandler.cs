/*
 * Wraps a native touch-display handler behind a HandleRef so a C# subclass can receive its touch
 * events. The public constructor creates a native object owned by this wrapper, then registers
 * SwigDirectorOnEvent as the callback only when a subclass overrides OnEvent. Dispose frees the
 * owned native object once, and the finalizer calls Dispose.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

public class OnTouchDisplayHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Holds the registered callback so it stays reachable while this wrapper lives; it stays null
  /// when OnEvent is not overridden.
  /// </summary>
  private SwigDelegateOnTouchDisplayHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnTouchDisplayHandler_0(int TouchDown, float RelativeX, float RelativeY);

  internal OnTouchDisplayHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnTouchDisplayHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnTouchDisplayHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      // Ownership is cleared before the delete and the handle is zeroed after it, so a repeated
      // Dispose skips the native delete.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnTouchDisplayHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent(int TouchDown, float RelativeX, float RelativeY) {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnTouchDisplayHandler_OnEventSwigExplicitOnTouchDisplayHandler(swigCPtr, TouchDown, RelativeX, RelativeY);
    else
      PageScanApiPINVOKE.OnTouchDisplayHandler_OnEvent(swigCPtr, TouchDown, RelativeX, RelativeY);
  }

  public OnTouchDisplayHandler() : this(PageScanApiPINVOKE.new_OnTouchDisplayHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnTouchDisplayHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnTouchDisplayHandler_director_connect(swigCPtr, swigDelegate0);
  }

  /// <summary>
  /// GetMethod resolves the exact (int, float, float) overload; for a plain OnTouchDisplayHandler
  /// its declaring type is the class itself, so IsSubclassOf returns false, while a subclass
  /// override returns true.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnTouchDisplayHandler));
  }

  private void SwigDirectorOnEvent(int TouchDown, float RelativeX, float RelativeY) {
    OnEvent(TouchDown, RelativeX, RelativeY);
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(float), typeof(float) };
}

}
