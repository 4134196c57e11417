/*
 * Wraps a native debug handler through ApiIntfPINVOKE and lets a subclass receive its events. The
 * public constructor creates and owns the native object. It then registers a managed delegate only
 * when a subclass overrides OnEvent, so native calls reach that override through
 * SwigDirectorOnEvent. Dispose frees the native object at most once, and only when this wrapper
 * owns it.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class DebugHandler : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Held in a field so the delegate passed to native code stays reachable for as long as this
  /// wrapper lives; it stays null when OnEvent is not overridden.
  /// </summary>
  private SwigDelegateDebugHandler_0 swigDelegate0;

  internal DebugHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DebugHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DebugHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Zeroing the handle below makes any repeat call, including the finalizer's, do nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          ApiIntfPINVOKE.delete_DebugHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent(int nTimestamp, string cDomain, int nLevel, string cFunction, string cTemp) {
    // When a subclass overrides OnEvent, a base.OnEvent call from that override takes the explicit
    // native entry point; without an override, the plain one is used.
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      ApiIntfPINVOKE.DebugHandler_OnEventSwigExplicitDebugHandler(swigCPtr, nTimestamp, cDomain, nLevel, cFunction, cTemp);
    else
      ApiIntfPINVOKE.DebugHandler_OnEvent(swigCPtr, nTimestamp, cDomain, nLevel, cFunction, cTemp);
  }

  /// <summary>
  /// The chained constructor runs first, so swigCPtr is set before SwigDirectorConnect passes it to
  /// native code.
  /// </summary>
  public DebugHandler() : this(ApiIntfPINVOKE.new_DebugHandler(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateDebugHandler_0(SwigDirectorOnEvent);
    ApiIntfPINVOKE.DebugHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, 
      System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, 
      null, 
      methodTypes, 
      null);
    // This is true only when the most-derived declaration sits in a subclass. For a class that
    // overrides OnEvent, DeclaringType is that class; for DebugHandler itself, the check is false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(DebugHandler));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnEvent(int nTimestamp, string cDomain, int nLevel, string cFunction, string cTemp) {
    OnEvent(nTimestamp, cDomain, nLevel, cFunction, cTemp);
  }

  public delegate void SwigDelegateDebugHandler_0(int nTimestamp, string cDomain, int nLevel, string cFunction, string cTemp);

  /// <summary>
  /// These types must match the OnEvent parameters exactly, or the reflection lookup finds nothing.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(string), typeof(int), typeof(string), typeof(string) };
}

}
