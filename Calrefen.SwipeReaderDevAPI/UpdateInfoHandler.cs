/*
 * Routes native progress callbacks into managed code. The constructor creates the native handler
 * and then connects it, registering a delegate only when a subclass overrides OnEvent, which
 * reflection on the runtime type decides. Dispose and the finalizer delete the native handler only
 * when this object owns it, and they zero the handle so that a repeated call skips the delete.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class UpdateInfoHandler : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  
  internal UpdateInfoHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(UpdateInfoHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~UpdateInfoHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          ApiIntfPINVOKE.delete_UpdateInfoHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Passes all arguments through unchanged, and a null optional becomes a zero pointer through
  /// getCPtr.
  /// </summary>
  public virtual int OnEvent(int nCurrentLine, int nLines, int finishedIn, int success, SWIGTYPE_p_void optional) {
    // When a subclass overrides OnEvent, base.OnEvent takes the explicit entry point rather than
    // the virtual one, which would call the override again.
    int ret = (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0) ? ApiIntfPINVOKE.UpdateInfoHandler_OnEventSwigExplicitUpdateInfoHandler(swigCPtr, nCurrentLine, nLines, finishedIn, success, SWIGTYPE_p_void.getCPtr(optional)) : ApiIntfPINVOKE.UpdateInfoHandler_OnEvent(swigCPtr, nCurrentLine, nLines, finishedIn, success, SWIGTYPE_p_void.getCPtr(optional)));
    return ret;
  }

  /// <summary>
  /// The native object must exist first, because SwigDirectorConnect passes swigCPtr to the connect
  /// call.
  /// </summary>
  public UpdateInfoHandler() : this(ApiIntfPINVOKE.new_UpdateInfoHandler(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Without an override, swigDelegate0 stays null and null is passed to the connect call; the
  /// field keeps the delegate reachable for as long as this object is.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateUpdateInfoHandler_0(SwigDirectorOnEvent);
    ApiIntfPINVOKE.UpdateInfoHandler_director_connect(swigCPtr, swigDelegate0);
  }

  /// <summary>
  /// GetMethod with exact parameter types finds the most derived declaration; for a plain
  /// UpdateInfoHandler the declaring type is UpdateInfoHandler itself, so the result is false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(UpdateInfoHandler));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Entry point given to native code: a zero pointer becomes null, and any other pointer gets a
  /// non-owning wrapper before the virtual call reaches the override.
  /// </summary>
  private int SwigDirectorOnEvent(int nCurrentLine, int nLines, int finishedIn, int success, IntPtr optional) {
    return OnEvent(nCurrentLine, nLines, finishedIn, success, (optional == IntPtr.Zero) ? null : new SWIGTYPE_p_void(optional, false));
  }

  public delegate int SwigDelegateUpdateInfoHandler_0(int nCurrentLine, int nLines, int finishedIn, int success, IntPtr optional);

  private SwigDelegateUpdateInfoHandler_0 swigDelegate0;

  /// <summary>
  /// The OnEvent signature, used to match an override by its exact parameter types.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{ typeof(int), typeof(int), typeof(int), typeof(int), typeof(SWIGTYPE_p_void) };
}

}
