/*
 * Connects native notifications to a managed OnEvent override through a native object that this
 * wrapper either allocates or adopts. Ownership is fixed at construction: the public constructor
 * owns what it creates, the internal one takes a flag, and Dispose deletes only an owned object.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnDocRemoveHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateOnDocRemoveHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnDocRemoveHandler_0();

  /// <summary>
  /// Used for native objects that come from elsewhere; with cMemoryOwn false, Dispose only clears
  /// the pointer and never deletes.
  /// </summary>
  internal OnDocRemoveHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero pointer, so a native function receives a null object instead of
  /// a managed exception being thrown here.
  /// </summary>
  internal static HandleRef getCPtr(OnDocRemoveHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnDocRemoveHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnDocRemoveHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.OnDocRemoveHandler_OnEventSwigExplicitOnDocRemoveHandler(swigCPtr);
    else
      PageScanApiPINVOKE.OnDocRemoveHandler_OnEvent(swigCPtr);
  }

  /// <summary>
  /// The chained constructor must store the pointer before SwigDirectorConnect runs, because
  /// connecting passes swigCPtr to native code.
  /// </summary>
  public OnDocRemoveHandler() : this(PageScanApiPINVOKE.new_OnDocRemoveHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnDocRemoveHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnDocRemoveHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnDocRemoveHandler));
  }

  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  private static Type[] swigMethodTypes0 = new Type[0];
}

}
