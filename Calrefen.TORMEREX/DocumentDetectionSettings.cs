using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Native settings object used to get and set the document detection settings of a device.
    /// </summary>
    internal class DocumentDetectionSettings : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty settings object.
        /// </summary>
        internal DocumentDetectionSettings()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateDocumentDetectionSettingsHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Name of the document detection strategy.
        /// </summary>
        internal string Strategy
        {
            get
            {
                return GetPropertyString(Property.DocumentDetectionSettings.Strategy);
            }
            set
            {
                SetProperty(Property.DocumentDetectionSettings.Strategy, value);
            }
        }

        /// <summary>
        /// Trigger margin at the front.
        /// </summary>
        internal int MarginFront
        {
            get
            {
                return GetPropertyInt(Property.DocumentDetectionSettings.MarginFront);
            }
            set
            {
                SetProperty(Property.DocumentDetectionSettings.MarginFront, value);
            }
        }

        /// <summary>
        /// Trigger margin at the rear.
        /// </summary>
        internal int MarginRear
        {
            get
            {
                return GetPropertyInt(Property.DocumentDetectionSettings.MarginRear);
            }
            set
            {
                SetProperty(Property.DocumentDetectionSettings.MarginRear, value);
            }
        }

        /// <summary>
        /// Trigger margin at the left.
        /// </summary>
        internal int MarginLeft
        {
            get
            {
                return GetPropertyInt(Property.DocumentDetectionSettings.MarginLeft);
            }
            set
            {
                SetProperty(Property.DocumentDetectionSettings.MarginLeft, value);
            }
        }

        /// <summary>
        /// Trigger margin at the right.
        /// </summary>
        internal int MarginRight
        {
            get
            {
                return GetPropertyInt(Property.DocumentDetectionSettings.MarginRight);
            }
            set
            {
                SetProperty(Property.DocumentDetectionSettings.MarginRight, value);
            }
        }
    }
}
