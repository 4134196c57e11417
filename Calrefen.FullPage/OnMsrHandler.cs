/*
 * Holds a native handler object and forwards its parameterless event to a managed override of
 * OnEvent. Creation, callback hookup and deletion follow a fixed order: allocate and own, connect
 * a delegate if OnEvent is overridden, then delete once on Dispose or finalization.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnMsrHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateOnMsrHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnMsrHandler_0();

  internal OnMsrHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnMsrHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnMsrHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared before delete_OnMsrHandler, and the lock is re-entrant, so a
        // repeated or nested Dispose on the same wrapper cannot delete the native object twice.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnMsrHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every Dispose, even when the pointer is already zero, so a wrapper that was
      // disposed explicitly skips finalization.
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnMsrHandler_OnEventSwigExplicitOnMsrHandler(swigCPtr);
    else
      PageScanApiPINVOKE.OnMsrHandler_OnEvent(swigCPtr);
  }

  public OnMsrHandler() : this(PageScanApiPINVOKE.new_OnMsrHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnMsrHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnMsrHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnMsrHandler));
  }

  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  private static Type[] swigMethodTypes0 = new Type[0];
}

}
