using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Class representing an integrated or external display.
    /// </summary>
    public class TORMEREXDisplay : TORMEREXDeviceModule
    {
        /// <summary>
        /// Constructs a TORMEREXDisplay object.
        /// </summary>
        /// <param name="device">Device object to which this display belongs.</param>
        /// <param name="index">Index of this display.</param>
        public TORMEREXDisplay(TORMEREXDevice device, int index)
            : base(device)
        {
            // The native library returns a display handle for this device and index; a null handle
            // means creation failed, so it is checked before being stored.
            IntPtr handle = DDevApiNative.TORMEREXCreateDisplayHandle(Device.Handle, index);

            // Throwing here stops a display object from existing with a zero handle, which every
            // later native call would otherwise receive.
            Helper.ThrowIfNull(handle);

            Handle = handle;
        }

        /// <summary>
        /// Makes this display prefered for making rendering operations.
        /// Displays are created with the device-system, but without known addresses.
        /// This commands handles the processing of settings the proper addresses.
        /// </summary>
        public void UseDisplay()
        {
            // Helper.ThrowIfFail converts a failing native result into an exception, so callers
            // never have to inspect return codes themselves.
            Helper.ThrowIfFail(
                DDevApiNative.TORMEREXUseDisplay(Handle)
            );
        }

        /// <summary>
        /// Stores an image object on this display.
        /// </summary>
        /// <param name="image">Image object to store.</param>
        public void StoreDisplayImage(TORMEREXDisplayImage image)
        {
            // Both handles are passed to the native call, so the image object must still hold a
            // live handle at this point.
            Helper.ThrowIfFail(
                DDevApiNative.TORMEREXStoreDisplayImage(Handle, image.Handle)
            );
        }

        /// <summary>
        /// Clears a custom image object from this display.
        /// </summary>
        /// <param name="image">Image object to clear.</param>
        public void ClearDisplayImage(TORMEREXDisplayImage image)
        {
            // Uses the same handle pairing as StoreDisplayImage, so an image is cleared through
            // the same image object that was stored.
            Helper.ThrowIfFail(
                DDevApiNative.TORMEREXClearDisplayImage(Handle, image.Handle)
            );
        }

        /// <summary>
        /// Index of this display.
        /// </summary>
        public Int32 Index
        {
            get
            {
                // Index is read back from the native layer rather than the constructor argument,
                // so it reports the index the native library assigned.
                Int32 result = GetPropertyInt(Property.Display.Index);
                return result;
            }
        }

        /// <summary>
        /// Property defining the address of the image data within the device memory.
        /// </summary>
        public Int32 ImageAddress
        {
            get
            {
                Int32 result = GetPropertyInt(Property.Display.ImageAddress);
                return result;
            }
            set
            {
                // The value is sent to the native layer on each set and nothing is cached here, so
                // a later get always asks the device.
                SetProperty(Property.Display.ImageAddress, value);
            }
        }

        /// <summary>
        /// Property defining the image data. This may be regular text or raw image data.
        /// </summary>
        /// <example>
        /// display.ImageData = Encoding.UTF8.GetBytes("Version 123");
        /// </example>
        public Byte[] ImageData
        {
            get
            {
                // Text and ImageData are separate native properties, and the raw bytes from this
                // one are returned without decoding.
                Byte[] result = GetPropertyData(Property.Display.ImageData);
                return result;
            }
            set
            {
                SetProperty(Property.Display.ImageData, value);
            }
        }

        /// <summary>
        /// Property defining the image data. If the value starts with IF:,
        /// it is interpreted as raw image. If it starts with TX: it is interpreted
        /// as raw text. Otherwise it is considered as plain string.
        /// </summary>
        public String Text
        {
            get
            {
                String result = GetPropertyString(Property.Display.Text);
                return result;
            }
            set
            {
                // The IF: and TX: prefixes are interpreted by the native layer; this setter passes
                // the string through unchanged.
                SetProperty(Property.Display.Text, value);
            }
        }

        /// <summary>
        /// Defining, how image data is shown on the display.
        /// </summary>
        public TORMEREXDisplayShowFlag ShowFlags
        {
            get
            {
                // The cast keeps any bits the enum does not define, so combined or unknown flag
                // values pass through intact.
                var result = (TORMEREXDisplayShowFlag)GetPropertyInt(Property.Display.ShowFlags);
                return result;
            }
            set
            {
                // Flags are stored natively as a 32-bit integer, so each combined flag value
                // becomes a single int.
                SetProperty(Property.Display.ShowFlags, (Int32)value);
            }
        }

        /// <summary>
        /// Description of the display.
        /// </summary>
        public String Description
        {
            get
            {
                String result = GetPropertyString(Property.Display.Description);
                return result;
            }
        }

        /// <summary>
        /// Pixel width of the display.
        /// </summary>
        public Int32 Width
        {
            get
            {
                Int32 result = GetPropertyInt(Property.Display.Width);
                return result;
            }
        }

        /// <summary>
        /// Pixel height of the display.
        /// </summary>
        public Int32 Height
        {
            get
            {
                Int32 result = GetPropertyInt(Property.Display.Height);
                return result;
            }
        }

        /// <summary>
        /// True, if this display is a graphics display.
        /// False, if it is a character based display.
        /// </summary>
        public Boolean IsGraphic
        {
            get
            {
                Boolean result = GetPropertyBool(Property.Display.IsGraphic);
                return result;
            }
        }

        /// <summary>
        /// True, if a touch support was detected for this display.
        /// </summary>
        public Boolean HasTouch
        {
            get
            {
                Boolean result = GetPropertyBool(Property.Display.HasTouch);
                return result;
            }
        }
    }
}
