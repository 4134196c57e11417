using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Calrefen.FullPage {
/// <summary>
/// Receives debug messages from the library; derive from it and override OnEvent to handle them.
/// </summary>
public class DebugHandler : IDisposable
{
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the length of each native call, so the finalizer
  /// cannot delete the native object mid-call.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Holding the delegate in a field keeps it reachable as long as this wrapper lives. The native
  /// side keeps only a function pointer, so a collected delegate would leave a later device event
  /// calling into freed memory.
  /// </summary>
  private SwigDelegateDebugHandler_0 swigDelegate0;
  public delegate void SwigDelegateDebugHandler_0(int Timestamp, string Thread, string Domain, int Level, string Function, string Message);

  /// <summary>
  /// With cMemoryOwn false the wrapper only borrows the native object, and Dispose never deletes
  /// it.
  /// </summary>
  internal DebugHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero pointer for native calls.
  /// </summary>
  internal static HandleRef getCPtr(DebugHandler obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases an owned native object when the wrapper was never disposed.
  /// </summary>
  ~DebugHandler() {
    Dispose();
  }

  /// <summary>
  /// Ownership is cleared before the native delete and the handle is zeroed afterwards. A second
  /// Dispose, or the finalizer, then does nothing further instead of deleting twice.
  /// </summary>
  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_DebugHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // This runs even when the handle was already zero, so a disposed object is never finalized.
      GC.SuppressFinalize(this);
    }
  }

  public virtual void OnEvent(int Timestamp, string Thread, string Domain, int Level, string Function, string Message) {
    // When a subclass overrides OnEvent, this body runs only through base.OnEvent, so it calls the
    // explicit native version. Dispatching virtually instead would route back into the override
    // and recurse without end.
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      PageScanApiPINVOKE.DebugHandler_OnEventSwigExplicitDebugHandler(swigCPtr, Timestamp, Thread, Domain, Level, Function, Message);
    else
      PageScanApiPINVOKE.DebugHandler_OnEvent(swigCPtr, Timestamp, Thread, Domain, Level, Function, Message);
  }

  public DebugHandler() : this(PageScanApiPINVOKE.new_DebugHandler(), true) {
    // The native object must exist and swigCPtr must be set before connecting, which is why this
    // runs in the body after the chained constructor.
    SwigDirectorConnect();
  }

 private void SwigDirectorConnect() {
    // Without an override no delegate is made, and null is passed to director_connect, so no
    // managed callback is registered for this event.
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateDebugHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.DebugHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // The lookup matches the exact parameter types and includes non-public members, so
    // DeclaringType is the most derived class that declares OnEvent with this signature.
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf is false for DebugHandler itself, so this is true only when a derived class
    // supplies its own OnEvent.
    return methodInfo.DeclaringType.IsSubclassOf(typeof(DebugHandler));
  }

  private void SwigDirectorOnEvent(int Timestamp, string Thread, string Domain, int Level, string Function, string Message) {
    OnEvent(Timestamp, Thread, Domain, Level, Function, Message);
  }

  /// <summary>
  /// This must list OnEvent's parameter types in order, and must change whenever that signature
  /// does, or the override check stops matching the method.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string) };
}

/// <summary>
/// Uses the same ownership and callback scheme as DebugHandler, for touch display input carrying a
/// touch state and a position given as two floats.
/// </summary>
public class OnTouchDisplayHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// As in DebugHandler, the field keeps the callback alive while native code may call it.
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

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnTouchDisplayHandler));
  }

  private void SwigDirectorOnEvent(int TouchDown, float RelativeX, float RelativeY) {
    OnEvent(TouchDown, RelativeX, RelativeY);
  }

  /// <summary>
  /// This must match OnEvent(int, float, float) in order.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(float), typeof(float) };
}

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

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnBcrHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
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

/// <summary>
/// Buzzer settings live in native memory. Each property reads or writes that memory through a
/// native call, and no managed copy is kept.
/// </summary>
public class TPSABuzzerSettings2 : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSABuzzerSettings2(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSABuzzerSettings2 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSABuzzerSettings2() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSABuzzerSettings2(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The byte type limits Volume to 0–255 on the managed side. After Dispose, these accessors pass
  /// a zero handle to native code.
  /// </summary>
  public byte Volume {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_Volume_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_Volume_set(swigCPtr, value); } } 

  public int Duration {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_Duration_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_Duration_set(swigCPtr, value); } } 

  public int HighTime {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_HighTime_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_HighTime_set(swigCPtr, value); } } 

  public int LowTime {  get { return PageScanApiPINVOKE.TPSABuzzerSettings2_LowTime_get(swigCPtr); } set { PageScanApiPINVOKE.TPSABuzzerSettings2_LowTime_set(swigCPtr, value); } } 

  /// <summary>
  /// Allocates a new native struct that this wrapper owns and deletes on Dispose.
  /// </summary>
  public TPSABuzzerSettings2() : this(PageScanApiPINVOKE.new_TPSABuzzerSettings2(), true) { }
}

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
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_OnMsrHandler(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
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

/// <summary>
/// A parameterless event using the same scheme as OnDocHandler.
/// </summary>
public class OnDocRemoveHandler : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateOnDocRemoveHandler_0 swigDelegate0;
  public delegate void SwigDelegateOnDocRemoveHandler_0();

  internal OnDocRemoveHandler(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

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

/// <summary>
/// Extended scan settings. Unlike TPSAScanSettings, the light fields here are uint rather than
/// bool, and ScanFlags is added.
/// </summary>
public class TPSAScanSettingsEx : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSAScanSettingsEx(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSAScanSettingsEx obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAScanSettingsEx() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAScanSettingsEx(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public uint ScanIRLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanIRLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanIRLight_set(swigCPtr, value); } } 

  public uint ScanUvOnlyLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUvOnlyLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUvOnlyLight_set(swigCPtr, value); } } 

  public uint ScanUV3Light {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUV3Light_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanUV3Light_set(swigCPtr, value); } } 

  public uint ScanVisibleLight {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanVisibleLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanVisibleLight_set(swigCPtr, value); } } 

  public uint Resolution {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_Resolution_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_Resolution_set(swigCPtr, value); } } 

  public uint ScanFlags {  get { return PageScanApiPINVOKE.TPSAScanSettingsEx_ScanFlags_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettingsEx_ScanFlags_set(swigCPtr, value); } } 

  /// <summary>
  /// Allocates a new native struct owned by this wrapper.
  /// </summary>
  public TPSAScanSettingsEx() : this(PageScanApiPINVOKE.new_TPSAScanSettingsEx(), true) { }
}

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
    if (SwigDerivedClassHasMethod("OnEvent", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateOnOcrHandler_0(SwigDirectorOnEvent);
    PageScanApiPINVOKE.OnOcrHandler_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(OnOcrHandler));
  }

  private void SwigDirectorOnEvent() {
    OnEvent();
  }

  private static Type[] swigMethodTypes0 = new Type[0];
}

/// <summary>
/// The light fields are bool here and uint in TPSAScanSettingsEx, so values cannot be copied
/// between the two types without conversion.
/// </summary>
public class TPSAScanSettings : IDisposable
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TPSAScanSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TPSAScanSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TPSAScanSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PageScanApiPINVOKE.delete_TPSAScanSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool ScanIRLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanIRLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanIRLight_set(swigCPtr, value); } } 

  public bool ScanUvOnlyLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanUvOnlyLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanUvOnlyLight_set(swigCPtr, value); } } 

  public bool ScanUV3Light {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanUV3Light_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanUV3Light_set(swigCPtr, value); } } 

  public bool ScanVisibleLight {  get { return PageScanApiPINVOKE.TPSAScanSettings_ScanVisibleLight_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_ScanVisibleLight_set(swigCPtr, value); } } 

  public uint Resolution {  get { return PageScanApiPINVOKE.TPSAScanSettings_Resolution_get(swigCPtr); } set { PageScanApiPINVOKE.TPSAScanSettings_Resolution_set(swigCPtr, value); } } 

  /// <summary>
  /// Allocates a new native struct owned by this wrapper.
  /// </summary>
  public TPSAScanSettings() : this(PageScanApiPINVOKE.new_TPSAScanSettings(), true) { }
}
}
