/*
 * Controls one indicator LED of a device. The constructor asks the native library for a LED
 * handle, using the owning device's handle and the LED index, and stores it in the inherited
 * Handle. The timing and colour properties read and write LED properties through the base class
 * property helpers, keyed by Property.LED identifiers. UseLed then makes the native call that
 * triggers the LED with whatever values were set before it.
 */
using System;
using System.Drawing;

namespace Calrefen.TORMEREX
{
  /// <summary>
  /// Indicator light object.
  /// Created with its constructor from a <see cref="TORMEREXDevice" /> object and the led's index.
  /// </summary>
  public class TORMEREXLed : TORMEREXDeviceModule
  {
    /// <summary>
    /// Creates an instance.
    /// </summary>
    /// <param name="device">The device which owns this led</param>
    /// <param name="index">Zero-based index of led</param>
    public TORMEREXLed(TORMEREXDevice device,
                  int index)
      : base(device)
    {
      // Device comes from the base constructor, which runs before this body, so Device.Handle
      // refers to the owning device's native handle.
      IntPtr hLed = DDevApiNative.TORMEREXCreateLedHandle(Device.Handle, index);
      // The handle reaches Handle only if Helper.ThrowIfNull returns normally.
      Helper.ThrowIfNull(hLed);
      // From here on, every property call and UseLed act on this native LED object.
      Handle = hLed;
    }

    /// <summary>
    /// Uses the led with the predefined blink duration and color.
    /// Configure the LED properties first.
    /// </summary>
    public void UseLed()
    {
      // The native return code goes to Helper.ThrowIfFail. UseLed acts on the duration, timing and
      // colour values set beforehand, so set those properties before calling it.
      Helper.ThrowIfFail(DDevApiNative.TORMEREXUseLed(Handle));
    }

    /// <summary>
    /// Gets the led Index (zero based)
    /// </summary>
    public int Index
    {
      get
      {
        // The index is read back from the native object rather than from the constructor argument,
        // which is not stored.
        int propVal = GetPropertyInt(Property.LED.Index);
        return propVal;
      }
    }

    /// <summary>
    /// Gets or sets the length of time in milliseconds for the LEDs to remain lit.
    /// </summary>
    public int Duration
    {
      get
      {
        int propVal = GetPropertyInt(Property.LED.Duration);
        return propVal;
      }
      set
      {
        // The value is passed through unchanged, with no range check on this side.
        SetProperty(Property.LED.Duration, value);
      }
    }

    /// <summary>
    /// Gets or sets the normal duration in milliseconds when the LEDS change from the off state to the on state.
    /// </summary>
    public int HighTime
    {
      get
      {
        int propVal = GetPropertyInt(Property.LED.HighTime);
        return propVal;
      }
      set
      {
        SetProperty(Property.LED.HighTime, value);
      }
    }
    /// <summary>
    /// Gets or sets the normal duration in milliseconds that the LEDs are off.
    /// </summary>
    public int LowTime
    {
      get
      {
        int propVal = GetPropertyInt(Property.LED.LowTime);
        return propVal;
      }
      set
      {
        SetProperty(Property.LED.LowTime, value);
      }
    }

    /// <summary>
    /// Gets or sets the color of the LED to use when calling <see cref="UseLed" />.
    /// </summary>
    public TORMEREXColor Color
    {
      get
      {
        // C# enum casts do not validate. A native value outside 0 to 7 comes back as an unnamed
        // TORMEREXColor rather than throwing.
        TORMEREXColor propVal = (TORMEREXColor)GetPropertyInt(Property.LED.Color);
        return propVal;
      }
      set
      {
        // The cast to Int32 sends the enum's numeric value, for example Magenta as 5.
        SetProperty(Property.LED.Color, (Int32)value);
      }
    }
  }
}
