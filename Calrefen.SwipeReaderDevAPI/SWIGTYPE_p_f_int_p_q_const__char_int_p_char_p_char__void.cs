/*
 * Holds a native pointer only so it can be passed back to ApiIntfPINVOKE calls. It never frees the
 * pointer, and the protected constructor yields a zero handle.
 */
namespace Calrefen.SwipeReaderDevAPI {
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void {
  private HandleRef swigCPtr;

  /// <summary>
  /// futureUse is ignored.
  /// </summary>
  internal SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_int_p_q_const__char_int_p_char_p_char__void obj) {
    // A null wrapper maps to a zero handle.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
}
