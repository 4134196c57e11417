/*
 * Managed face of a native handler object whose OnEvent takes no arguments. Construction allocates
 * the native object, marks it owned and, when a subclass overrides OnEvent, registers
 * SwigDirectorOnEvent as the callback so native events land in that override; calls made from
 * managed code go back to native code through one of two OnEvent entry points.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// A parameterless event using the same ownership and callback scheme as DebugHandler.
/// </summary>
public class OnDocHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateOnDocHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnDocHandler_0();

  internal OnDocHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnDocHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnDocHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnDocHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A subclass that overrides OnEvent and calls base.OnEvent() arrives here; the Explicit entry
  /// point then runs the native base behaviour instead of routing back into the override, which
  /// would recurse.
  /// </summary>
  public virtual void OnEvent() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnDocHandler_OnEventSwigExplicitOnDocHandler(swigCPtr);
    else
      PageScanApiPINVOKE.OnDocHandler_OnEvent(swigCPtr);
  }

  public OnDocHandler() : this(PageScanApiPINVOKE.new_OnDocHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnDocHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnDocHandler_director_connect(swigCPtr, swigDelegate0);
  }

  /// <summary>
  /// Example: for class MyDoc : OnDocHandler that overrides OnEvent, DeclaringType is MyDoc and the
  /// result is true; for a plain OnDocHandler it is OnDocHandler, which is not a subclass of
  /// itself, so the result is false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnDocHandler));
  }

  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  /// <summary>
  /// The empty array selects the parameterless OnEvent overload.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[0];
}

}
