/*
 * Wraps a native handler object so that a managed subclass of OnBcrHandler can receive a
 * parameterless callback from the native library. The public constructor creates and owns the
 * native object, then connects a delegate only when a subclass overrides OnEvent. Dispose, or the
 * finalizer if Dispose was never called, deletes the owned native object exactly once.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnBcrHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Kept in a field because native code holds only a function pointer, which the garbage collector
  /// does not track; without this reference the delegate could be collected while native code may
  /// still call it. Null when OnEvent is not overridden.
  /// </summary>
  private SwigDelegateOnBcrHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnBcrHandler_0();

  internal OnBcrHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnBcrHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnBcrHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnBcrHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnBcrHandler_OnEventSwigExplicitOnBcrHandler(swigCPtr);
    else
      PageScanApiPINVOKE.OnBcrHandler_OnEvent(swigCPtr);
  }

  public OnBcrHandler() : this(PageScanApiPINVOKE.new_OnBcrHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnBcrHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnBcrHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnBcrHandler));
  }

  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  private static Type[] swigMethodTypes0 = new Type[0];
}

}
