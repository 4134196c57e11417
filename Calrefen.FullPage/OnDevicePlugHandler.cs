/*
 * Wraps a native plug-event handler so managed code can be told when a device is plugged or
 * unplugged. The public constructor creates and owns the native object, then registers a callback
 * delegate only if a subclass overrides OnEvent(bool). Native calls then arrive through
 * SwigDirectorOnEvent and dispatch virtually to that override. Dispose frees the native object
 * once, and the finalizer takes the same path.
 */
namespace Calrefen.FullPage {

using System;
using System.Runtime.InteropServices;

public class OnDevicePlugHandler : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal OnDevicePlugHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(OnDevicePlugHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~OnDevicePlugHandler() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnDevicePlugHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent(bool plugged) {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0)) PageScanApiPINVOKE.OnDevicePlugHandler_OnEventSwigExplicitOnDevicePlugHandler(swigCPtr, plugged); else PageScanApiPINVOKE.OnDevicePlugHandler_OnEvent(swigCPtr, plugged);
  }

  public OnDevicePlugHandler() : this(PageScanApiPINVOKE.new_OnDevicePlugHandler(), true) {
    SwigDirectorConnect();
  }

  public delegate void SwigDelegateOnDevicePlugHandler_0(bool plugged);

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnDevicePlugHandler_0(SwigDirectorOnEvent);
    // Without an override, swigDelegate0 stays null and null is what gets registered.
    PageScanApiPINVOKE.OnDevicePlugHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // GetMethod on the runtime type returns the most derived OnEvent(bool), so a declaring type
    // below OnDevicePlugHandler means a subclass overrides it.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(OnDevicePlugHandler));
    return hasDerivedMethod;
  }

  private void SwigDirectorOnEvent(bool plugged) {
    
    OnEvent(plugged);
    
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(bool) };
  /// <summary>
  /// Stored in a field so the delegate stays reachable as long as this object does, since the GC
  /// does not track references held only by native code.
  /// </summary>
  private SwigDelegateOnDevicePlugHandler_0 swigDelegate0;}

}
