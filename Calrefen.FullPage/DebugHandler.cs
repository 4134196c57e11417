/*
 * Wraps a native debug-handler object behind a HandleRef and routes its events to a .NET subclass.
 * The public constructor creates and owns the native object, then connects a callback delegate
 * that native code uses to reach an OnEvent override. Dispose deletes the native object at most
 * once and clears the handle.
 */
namespace Calrefen.FullPage {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

public class DebugHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Held in a field so the delegate passed to native code stays reachable while native code may
  /// call it.
  /// </summary>
  private SwigDelegateDebugHandler_0 swigDelegate0;
  public delegate void SwigDelegateDebugHandler_0(int Timestamp, string Thread, string Domain, int Level, string Function, string Message);

  internal DebugHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DebugHandler obj) {
    // A null wrapper yields a zero handle.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DebugHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership before the delete stops a later Dispose, such as the finalizer,
          // from deleting again.
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_DebugHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent(int Timestamp, string Thread, string Domain, int Level, string Function, string Message) {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.DebugHandler_OnEventSwigExplicitDebugHandler(swigCPtr, Timestamp, Thread, Domain, Level, Function, Message);
    else
      PageScanApiPINVOKE.DebugHandler_OnEvent(swigCPtr, Timestamp, Thread, Domain, Level, Function, Message);
  }

  public DebugHandler() : this(PageScanApiPINVOKE.new_DebugHandler(), true) {
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    // Without an override the delegate stays null, and null is passed to the connect call.
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateDebugHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.DebugHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    // For a plain DebugHandler the declaring type is DebugHandler itself, so this is false; only a
    // subclass declaring the six-parameter OnEvent gives true.
    return methodInfo.DeclaringType.IsSubclassOf(typeof(DebugHandler));
  }

  private void SwigDirectorOnEvent(int Timestamp, string Thread, string Domain, int Level, string Function, string Message) {
    OnEvent(Timestamp, Thread, Domain, Level, Function, Message);
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string) };
}

}
