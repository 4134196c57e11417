/*
 * Lets managed code subclass a native handler object and receive its parameterless event through
 * OnEvent. One reflection check decides both whether a callback delegate is registered and which
 * native OnEvent entry point is used, so the two choices always agree.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnOcrHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateOnOcrHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnOcrHandler_0();

  internal OnOcrHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnOcrHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnOcrHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    // Serialises Dispose calls on this wrapper, so the pointer and ownership flag are read and
    // updated by one caller at a time.
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnOcrHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnOcrHandler_OnEventSwigExplicitOnOcrHandler(swigCPtr);
    else
      PageScanApiPINVOKE.OnOcrHandler_OnEvent(swigCPtr);
  }

  public OnOcrHandler() : this(PageScanApiPINVOKE.new_OnOcrHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    // When this is false, swigDelegate0 stays null and director_connect receives null.
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnOcrHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnOcrHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnOcrHandler));
  }

  /// <summary>
  /// Target of the registered delegate: a native event enters here, and the virtual call then
  /// reaches the subclass override of OnEvent.
  /// </summary>
  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  private static Type[] swigMethodTypes0 = new Type[0];
}

}
