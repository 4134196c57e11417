/*
 * Defines a fixed catalogue of named numeric property identifiers. Each is an immutable Property
 * that pairs a display name with an integer id, grouped by the kind of component or data it
 * belongs to. Each nested static class holds a base value, MinValue, and builds every id as
 * MinValue plus a small offset, so a group's ids share one numeric block. The Name string is
 * reused across groups (Index, ImageData, TimestampLow and others), so only PropertyId tells two
 * entries apart. No state changes after type initialization.
 */
using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Sealed with an internal constructor, so only code inside this assembly can create entries.
    /// In the code shown, every instance is built once inside a static field initializer of one of
    /// the nested group classes.
    /// </summary>
    internal sealed class Property
    {
        /// <summary>
        /// The numeric identifier. It is set only in the constructor and has no setter, so it stays
        /// fixed for the object's lifetime.
        /// </summary>
        private int _propertyId;
        /// <summary>
        /// The human-readable label. Several groups reuse the same text, so it is not a unique key.
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Stores both arguments as given, with no checks. A null or empty name is kept, and the id
        /// is not tested against the MinValue–MaxValue block of the group that creates it. Note the
        /// argument order: name first, then id.
        /// </summary>
        internal Property(string propertyName, int propertyId)
        {
            _propertyId = propertyId;
            _propertyName = propertyName;
        }

        /// <summary>
        /// Read-only access to the id, which is the only value that separates entries sharing a
        /// Name. For example, Buzzer.Index is 0x401 while LED.Index is 0x501.
        /// </summary>
        internal int PropertyId
        {
            get
            {
                return _propertyId;
            }
        }

        /// <summary>
        /// Read-only access to the label passed to the constructor. The label can differ from the
        /// C# field that holds the Property, as with NumberOfBluetooths and the
        /// DocumentDetectionSettings margins.
        /// </summary>
        internal string Name
        {
            get
            {
                return _propertyName;
            }
        }

        #region "internal static member classes"

        /// <summary>
        /// General is the only group whose MinValue and MaxValue are internal rather than private,
        /// so other code in the assembly can read this block's bounds. Every other group keeps its
        /// bounds private to the nested class.
        /// </summary>
        internal static class General
        {
            /// <summary>
            /// Static readonly initializers run in textual order. MinValue must therefore stay
            /// above every field that adds to it. If it were moved below them, those fields would
            /// read its default of 0 and get ids of just 0x01, 0x02 and so on.
            /// </summary>
            internal static readonly int MinValue = 0x100;
            /// <summary>
            /// Derived from MinValue, so it depends on the same ordering: 0x100 + 0xFF gives 0x1FF,
            /// the top of a 256-value block.
            /// </summary>
            internal static readonly int MaxValue = MinValue + 0xFF;

            /// <summary>
            /// Ids start at offset 0x01 in every group, so MinValue itself is never an id. Here
            /// 0x100 + 0x01 gives 0x101, and ImageDebugFlags ends the group at 0x108.
            /// </summary>
            internal static readonly Property ApiVersion = new Property("ApiVersion", MinValue + 0x01);
            internal static readonly Property ApiCompileDate = new Property("ApiCompileDate", MinValue + 0x02);
            internal static readonly Property ApiCompileTime = new Property("ApiCompileTime", MinValue + 0x03);
            internal static readonly Property DeviceFilter = new Property("DeviceFilter", MinValue + 0x04);
            internal static readonly Property VendorKey = new Property("VendorKey", MinValue + 0x05);
            internal static readonly Property ApiReleaseDate = new Property("ApiReleaseDate", MinValue + 0x06);
            internal static readonly Property ImageDebugPath = new Property("ImageDebugPath", MinValue + 0x07);
            internal static readonly Property ImageDebugFlags = new Property("ImageDebugFlags", MinValue + 0x08);
        }
        
        /// <summary>
        /// Device uses a 64-value block, 0x200 to 0x23F, and fills offsets 0x01 through 0x2F in
        /// order.
        /// </summary>
        internal static class Device
        {
            /// <summary>
            /// As in General, this must be declared before the fields that use it, or they would be
            /// built from 0.
            /// </summary>
            private static readonly int MinValue = 0x200;
            private static readonly int MaxValue = MinValue + 0x3F;

            /// <summary>
            /// Worked example: 0x200 + 0x01 gives 0x201, which is 513 in decimal. The last entry,
            /// NumberOfBluetooths, is 0x200 + 0x2F, giving 0x22F, still below MaxValue 0x23F.
            /// </summary>
            internal static readonly Property FirmwareVersion = new Property("FirmwareVersion", MinValue + 0x01);
            internal static readonly Property FirmwareCompileDate = new Property("FirmwareCompileDate", MinValue + 0x02);
            internal static readonly Property FirmwareCompileTime = new Property("FirmwareCompileTime", MinValue + 0x03);
            internal static readonly Property Type = new Property("Type", MinValue + 0x04);
            internal static readonly Property NumberOfDisplays = new Property("NumberOfDisplays", MinValue + 0x05);
            internal static readonly Property NumberOfBuzzers = new Property("NumberOfBuzzers", MinValue + 0x06);
            internal static readonly Property NumberOfLEDs = new Property("NumberOfLEDs", MinValue + 0x07);
            internal static readonly Property NumberOfBarcodes = new Property("NumberOfBarcodes", MinValue + 0x08);
            internal static readonly Property NumberOfMsrs = new Property("NumberOfMsrs", MinValue + 0x09);
            internal static readonly Property NumberOfOcrs = new Property("NumberOfOcrs", MinValue + 0x0A);
            internal static readonly Property SessionId = new Property("SessionId", MinValue + 0x0B);
            internal static readonly Property NumberOfImagers = new Property("NumberOfImagers", MinValue + 0x0C);
            internal static readonly Property ProductionId = new Property("ProductionId", MinValue + 0x0D);
            internal static readonly Property SerialNumber = new Property("SerialNumber", MinValue + 0x0E);
            internal static readonly Property PcbRevison = new Property("PcbRevison", MinValue + 0x0F);
            internal static readonly Property PowerSaveMode = new Property("PowerSaveMode", MinValue + 0x10);
            internal static readonly Property ChargingStatus = new Property("ChargingStatus", MinValue + 0x11);
            internal static readonly Property BatteryStatus = new Property("BatteryStatus", MinValue + 0x12);
            internal static readonly Property OperatingMode = new Property("OperatingMode", MinValue + 0x13);
            internal static readonly Property NumberOfClocks = new Property("NumberOfClocks", MinValue + 0x14);
            internal static readonly Property FeedbackMode = new Property("FeedbackMode", MinValue + 0x15);
            internal static readonly Property FirmwareExtVersion = new Property("FirmwareExtVersion", MinValue + 0x16);
            internal static readonly Property FirmwareExtCompileDate = new Property("FirmwareExtCompileDate", MinValue + 0x17);
            internal static readonly Property FirmwareExtCompileTime = new Property("FirmwareExtCompileTime", MinValue + 0x18);
            internal static readonly Property DocumentStatus = new Property("DocumentStatus", MinValue + 0x19);
            internal static readonly Property NumberOfFeeders = new Property("NumberOfFeeders", MinValue + 0x1A);
            internal static readonly Property RfidOperatingMode = new Property("RfidOperatingMode", MinValue + 0x1B);
            internal static readonly Property FeederMode = new Property("FeederMode", MinValue + 0x1C);
            internal static readonly Property HasLicenseStore = new Property("HasLicenseStore", MinValue + 0x1D);
            internal static readonly Property ResetFlags = new Property("ResetFlags", MinValue + 0x1E);
            internal static readonly Property BootloaderVersion = new Property("BootloaderVersion", MinValue + 0x1F);
            internal static readonly Property BootloaderCompileDate = new Property("BootloaderCompileDate", MinValue + 0x20);
            internal static readonly Property BootloaderCompileTime = new Property("BootloaderCompileTime", MinValue + 0x21);
            internal static readonly Property ProxBrightness = new Property("ProxBrightness", MinValue + 0x22);
            internal static readonly Property ProxProximity = new Property("ProxProximity", MinValue + 0x23);
            internal static readonly Property ProxInterval = new Property("ProxInterval", MinValue + 0x24);
            internal static readonly Property PowerSupply = new Property("PowerSupply", MinValue + 0x25);
            internal static readonly Property MaintenanceMode = new Property("MaintenanceMode", MinValue + 0x26);
            internal static readonly Property NumRfidReaders = new Property("NumRfidReaders", MinValue + 0x27);
            internal static readonly Property LanEnabled = new Property("LanEnabled", MinValue + 0x28);
            internal static readonly Property MacAddress = new Property("MacAddress", MinValue + 0x29);
            internal static readonly Property RealtimeClock = new Property("RealtimeClock", MinValue + 0x2A);
            internal static readonly Property BpvAirport = new Property("BpvAirport", MinValue + 0x2B);
            internal static readonly Property BpvSupported = new Property("BpvSupported", MinValue + 0x2C);
            internal static readonly Property MdlSupported = new Property("MdlSupported", MinValue + 0x2D);
            internal static readonly Property IsResetPressed = new Property("IsResetPressed", MinValue + 0x2E);
            /// <summary>
            /// The stored Name is the string "NumBluetooths", not the field name. Anything that
            /// displays or compares Name sees that shorter text.
            /// </summary>
            internal static readonly Property NumberOfBluetooths = new Property("NumBluetooths", MinValue + 0x2F);
        }

        /// <summary>
        /// DeviceData has a 128-value block. Its computed MaxValue is 0x280 + 0x7F, giving 0x2FF.
        /// </summary>
        internal static class DeviceData
        {
            private static readonly int MinValue = 0x280;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Flags = new Property("Flags", MinValue + 0x01);
            internal static readonly Property Reboot = new Property("Reboot", MinValue + 0x02);
            internal static readonly Property Bootloader = new Property("Bootloader", MinValue + 0x03);
            internal static readonly Property Firmware = new Property("Firmware", MinValue + 0x04);
            internal static readonly Property Configuration = new Property("Configuration", MinValue + 0x05);
            internal static readonly Property BtConfiguration = new Property("BtConfiguration", MinValue + 0x06);
            internal static readonly Property MemStart = new Property("MemStart", MinValue + 0x07);
            internal static readonly Property MemSize = new Property("MemSize", MinValue + 0x08);
            internal static readonly Property FirmwareExt = new Property("FirmwareExt", MinValue + 0x09);
            internal static readonly Property ConfigurationExt = new Property("ConfigurationExt", MinValue + 0x0A);
            internal static readonly Property CalibrationData = new Property("CalibrationData", MinValue + 0x0B);
            internal static readonly Property CalibrationType = new Property("CalibrationType", MinValue + 0x0C);
            internal static readonly Property GenericData = new Property("GenericData", MinValue + 0x0D);
            internal static readonly Property GenericDrive = new Property("GenericDrive", MinValue + 0x0E);
            internal static readonly Property FirmwareBcr = new Property("FirmwareBcr", MinValue + 0x0F);
            /// <summary>
            /// Offset 0x10 is skipped, so this id is 0x280 + 0x11, giving 0x291. Its Name
            /// "Firmware" matches the Firmware entry above, whose id is 0x284. The two can only be
            /// told apart by PropertyId, or by which field is referenced.
            /// </summary>
            internal static readonly Property FirmwareFile = new Property("Firmware", MinValue + 0x11);
        }

        /// <summary>
        /// File ids are 0x2C1 and 0x2C2. The nearest DeviceData id below them is 0x291, so no two
        /// entries in these groups share an id.
        /// </summary>
        internal static class File
        {
            /// <summary>
            /// Every group's bounds are private and independent, so each block's arithmetic must be
            /// checked by hand when adding entries.
            /// </summary>
            private static readonly int MinValue = 0x2C0;
            private static readonly int MaxValue = MinValue + 0x3F;

            internal static readonly Property FileRawContent = new Property("FileRawContent", MinValue + 0x01);
            internal static readonly Property FileExists = new Property("FileExists", MinValue + 0x02);
          }

        /// <summary>
        /// DeviceControl is declared after File but numbered between Device (0x200) and DeviceData
        /// (0x280). The order of declaration has no effect on the ids. Here ControlType is 0x241
        /// and Position is 0x242.
        /// </summary>
        internal static class DeviceControl
        {
            private static readonly int MinValue = 0x240;
            private static readonly int MaxValue = MinValue + 0x3F;

            internal static readonly Property ControlType = new Property("ControlType", MinValue + 0x01);
            internal static readonly Property Position = new Property("Position", MinValue + 0x02);
        }

        /// <summary>
        /// Buzzer has a 256-value block starting at 0x400, and its six ids run from 0x401 to 0x406.
        /// Index, Duration, HighTime and LowTime reuse the same names as the LED group, with
        /// different ids.
        /// </summary>
        internal static class Buzzer
        {
            private static readonly int MinValue = 0x400;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Duration = new Property("Duration", MinValue + 0x02);
            internal static readonly Property HighTime = new Property("HighTime", MinValue + 0x03);
            internal static readonly Property LowTime = new Property("LowTime", MinValue + 0x04);
            internal static readonly Property Volume = new Property("Volume", MinValue + 0x05);
            internal static readonly Property Frequency = new Property("Frequency", MinValue + 0x06);
        }

        /// <summary>
        /// LED repeats the Buzzer layout for offsets 0x01 to 0x04, which gives ids 0x501 to 0x504.
        /// It then uses offset 0x05 for Color (0x505) where Buzzer uses it for Volume.
        /// </summary>
        internal static class LED
        {
            private static readonly int MinValue = 0x500;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Duration = new Property("Duration", MinValue + 0x02);
            internal static readonly Property HighTime = new Property("HighTime", MinValue + 0x03);
            internal static readonly Property LowTime = new Property("LowTime", MinValue + 0x04);
            internal static readonly Property Color = new Property("Color", MinValue + 0x05);
        }

        /// <summary>
        /// Display has ten ids, from 0x601 (Index) to 0x60A (HasTouch), inside a 128-value block
        /// ending at 0x67F.
        /// </summary>
        internal static class Display
        {
            private static readonly int MinValue = 0x600;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            /// <summary>
            /// Same Name as DisplayImage.ImageAddress but a different id: 0x602 here, 0x681 there.
            /// </summary>
            internal static readonly Property ImageAddress = new Property("ImageAddress", MinValue + 0x02);
            internal static readonly Property ImageData = new Property("ImageData", MinValue + 0x03);
            internal static readonly Property Text = new Property("Text", MinValue + 0x04);
            internal static readonly Property ShowFlags = new Property("ShowFlags", MinValue + 0x05);
            internal static readonly Property Description = new Property("Description", MinValue + 0x06);
            internal static readonly Property Width = new Property("Width", MinValue + 0x07);
            internal static readonly Property Height = new Property("Height", MinValue + 0x08);
            internal static readonly Property IsGraphic = new Property("IsGraphic", MinValue + 0x09);
            internal static readonly Property HasTouch = new Property("HasTouch", MinValue + 0x0A);
        }

        /// <summary>
        /// DisplayImage starts right after Display's block (0x680). Its two entries come out as
        /// 0x681 and 0x682.
        /// </summary>
        internal static class DisplayImage
        {
            private static readonly int MinValue = 0x680;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property ImageAddress = new Property("ImageAddress", MinValue + 0x01);
            internal static readonly Property ImageData = new Property("ImageData", MinValue + 0x02);
        }

        /// <summary>
        /// Barcode ids run from 0x701 (Index) to 0x70B (BcrSymbologies). They stay well inside the
        /// block ending at 0x77F.
        /// </summary>
        internal static class Barcode
        {
            private static readonly int MinValue = 0x700;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property QueueSize = new Property("QueueSize", MinValue + 0x02);
            internal static readonly Property BcrLightMode = new Property("BcrLightMode", MinValue + 0x03);
            internal static readonly Property BcrEngineType = new Property("BcrEngineType", MinValue + 0x04);
            internal static readonly Property BcrEngineName = new Property("BcrEngineName", MinValue + 0x05);
            internal static readonly Property BcrEngineEnabled = new Property("BcrEngineEnabled", MinValue + 0x06);
            internal static readonly Property BcrFwVersion = new Property("BcrFwVersion", MinValue + 0x07);
            internal static readonly Property BcrFwCompDate = new Property("BcrFwCompDate", MinValue + 0x08);
            internal static readonly Property BcrFwCompTime = new Property("BcrFwCompTime", MinValue + 0x09);
            internal static readonly Property BcrBinary = new Property("BcrBinary", MinValue + 0x0A);
            internal static readonly Property BcrSymbologies = new Property("BcrSymbologies", MinValue + 0x0B);
        }

        /// <summary>
        /// BarcodeData follows Barcode's block at 0x780. Index gives 0x781, and ImagePage gives
        /// 0x785.
        /// </summary>
        internal static class BarcodeData
        {
            private static readonly int MinValue = 0x780;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Content = new Property("Content", MinValue + 0x02);
            /// <summary>
            /// Two separate ids are defined for the low and high timestamp entries, 0x783 and
            /// 0x784. MsrData and OcrData use the same offsets 0x03 and 0x04 within their own
            /// blocks.
            /// </summary>
            internal static readonly Property TimestampLow = new Property("TimestampLow", MinValue + 0x03);
            internal static readonly Property TimestampHigh = new Property("TimestampHigh", MinValue + 0x04);
            internal static readonly Property ImagePage = new Property("ImagePage", MinValue + 0x05);
        }
        
        /// <summary>
        /// Msr defines a single entry, Index, at 0x801.
        /// </summary>
        internal static class Msr
        {
            private static readonly int MinValue = 0x800;
            private static readonly int MaxValue = MinValue + 0x7F;
            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
        }

        /// <summary>
        /// MsrData follows the same offset pattern as BarcodeData for offsets 0x01 to 0x04, which
        /// gives ids 0x881 to 0x884. It has no ImagePage entry.
        /// </summary>
        internal static class MsrData
        {
            private static readonly int MinValue = 0x880;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Content = new Property("Content", MinValue + 0x02);
            internal static readonly Property TimestampLow = new Property("TimestampLow", MinValue + 0x03);
            internal static readonly Property TimestampHigh = new Property("TimestampHigh", MinValue + 0x04);
        }

        /// <summary>
        /// Ocr defines a single entry, Index, at 0x901, mirroring the Msr group.
        /// </summary>
        internal static class Ocr
        {
            private static readonly int MinValue = 0x900;
            private static readonly int MaxValue = MinValue + 0x7F;
            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
        }

        /// <summary>
        /// OcrData extends the BarcodeData pattern with four region ids. RoiTop is 0x986 and
        /// RoiHeight is 0x989.
        /// </summary>
        internal static class OcrData
        {
            private static readonly int MinValue = 0x980;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Content = new Property("Content", MinValue + 0x02);
            internal static readonly Property TimestampLow = new Property("TimestampLow", MinValue + 0x03);
            internal static readonly Property TimestampHigh = new Property("TimestampHigh", MinValue + 0x04);
            internal static readonly Property ImagePage = new Property("ImagePage", MinValue + 0x05);
            internal static readonly Property RoiTop = new Property("RoiTop", MinValue + 0x06);
            internal static readonly Property RoiLeft = new Property("RoiLeft", MinValue + 0x07);
            internal static readonly Property RoiWidth = new Property("RoiWidth", MinValue + 0x08);
            internal static readonly Property RoiHeight = new Property("RoiHeight", MinValue + 0x09);
        }

        /// <summary>
        /// Imager's block is 0xB00 to 0xB3F, and its entries run from 0xB01 to 0xB06. ImageRequest
        /// begins at 0xB40, right after this block.
        /// </summary>
        internal static class Imager
        {
            private static readonly int MinValue = 0xB00;
            private static readonly int MaxValue = MinValue + 0x3F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property CaptureMode = new Property("CaptureMode", MinValue + 0x02);
            internal static readonly Property ScanMode = new Property("ScanMode", MinValue + 0x03);
            internal static readonly Property LineCount = new Property("LineCount", MinValue + 0x04);
            internal static readonly Property SupportedLightSources = new Property("SupportedLightSources", MinValue + 0x05);
            internal static readonly Property SensorName = new Property("SensorName", MinValue + 0x06);
        }

        /// <summary>
        /// ImageRequest fills offsets 0x01 to 0x0A, which gives ids 0xB41 to 0xB4A. It then leaves
        /// offsets 0x0B to 0x0F unassigned before continuing.
        /// </summary>
        internal static class ImageRequest
        {
            private static readonly int MinValue = 0xB40;
            private static readonly int MaxValue = MinValue + 0x3F;

            internal static readonly Property Flags = new Property("Flags", MinValue + 0x01);
            internal static readonly Property ImageResolution = new Property("ImageResolution", MinValue + 0x02);
            internal static readonly Property ImageFormat = new Property("ImageFormat", MinValue + 0x03);
            internal static readonly Property PageMode = new Property("PageMode", MinValue + 0x04);
            internal static readonly Property Json = new Property("Json", MinValue + 0x05);
            internal static readonly Property ColorScheme = new Property("ColorScheme", MinValue + 0x06);
            internal static readonly Property GainFactor = new Property("GainFactor", MinValue + 0x07);
            internal static readonly Property ShutterFactor = new Property("ShutterFactor", MinValue + 0x08);
            internal static readonly Property TargetDpi = new Property("TargetDpi", MinValue + 0x09);
            internal static readonly Property Camera = new Property("Camera", MinValue + 0x0A);
            /// <summary>
            /// Worked example for the jump: 0xB40 + 0x10 gives 0xB50. Gamma, JpegQuality and
            /// PngCompression follow at 0xB51 to 0xB53.
            /// </summary>
            internal static readonly Property SensorResolution = new Property("SensorResolution", MinValue + 0x10);
            internal static readonly Property Gamma = new Property("Gamma", MinValue + 0x11);
            internal static readonly Property JpegQuality = new Property("JpegQuality", MinValue + 0x12);
            internal static readonly Property PngCompression = new Property("PngCompression", MinValue + 0x13);
        }

        /// <summary>
        /// ScanImage is the largest group: 26 consecutive ids from 0xB81 to 0xB9A. The top of its
        /// block, 0xBFF, leaves room for more offsets.
        /// </summary>
        internal static class ScanImage
        {
            private static readonly int MinValue = 0xB80;
            private static readonly int MaxValue = MinValue + 0x7F;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property ImageData = new Property("ImageData", MinValue + 0x02);
            internal static readonly Property TimestampLow = new Property("TimestampLow", MinValue + 0x03);
            internal static readonly Property TimestampHigh = new Property("TimestampHigh", MinValue + 0x04);
            internal static readonly Property Width = new Property("Width", MinValue + 0x05);
            internal static readonly Property Height = new Property("Height", MinValue + 0x06);
            internal static readonly Property HorizontalPpm = new Property("HorizontalPpm", MinValue + 0x07);
            internal static readonly Property VerticalPpm = new Property("VerticalPpm", MinValue + 0x08);
            internal static readonly Property ChannelDepth = new Property("ChannelDepth", MinValue + 0x09);
            internal static readonly Property Channels = new Property("Channels", MinValue + 0x0A);
            internal static readonly Property Tag = new Property("Tag", MinValue + 0x0B);
            internal static readonly Property LightSource = new Property("LightSource", MinValue + 0x0C);
            internal static readonly Property ImageType = new Property("ImageType", MinValue + 0x0D);
            /// <summary>
            /// Shares the name ImageFormat with ImageRequest.ImageFormat. The ids differ: 0xB8E
            /// here, 0xB43 there.
            /// </summary>
            internal static readonly Property ImageFormat = new Property("ImageFormat", MinValue + 0x0E);
            internal static readonly Property ImagePage = new Property("ImagePage", MinValue + 0x0F);
            internal static readonly Property Rotation = new Property("Rotation", MinValue + 0x10);
            internal static readonly Property PortraitLeft = new Property("PortraitLeft", MinValue + 0x11);
            internal static readonly Property PortraitTop = new Property("PortraitTop", MinValue + 0x12);
            internal static readonly Property PortraitWidth = new Property("PortraitWidth", MinValue + 0x13);
            internal static readonly Property PortraitHeight = new Property("PortraitHeight", MinValue + 0x14);
            internal static readonly Property MotionBlur = new Property("MotionBlur", MinValue + 0x15);
            internal static readonly Property DocShape = new Property("DocShape", MinValue + 0x16);
            internal static readonly Property UvDullnessResult = new Property("UvDullnessResult", MinValue + 0x17);
            internal static readonly Property B900Ink = new Property("B900Ink", MinValue + 0x18);
            internal static readonly Property DataCorruption = new Property("DataCorruption", MinValue + 0x19);
            /// <summary>
            /// Camera also appears in ImageRequest, as 0xB4A. Here it is 0xB80 + 0x1A, giving
            /// 0xB9A.
            /// </summary>
            internal static readonly Property Camera = new Property("Camera", MinValue + 0x1A);
        }

        /// <summary>
        /// EventInfo is declared between ScanImage and LicenseStore, but its block is the highest
        /// shown, starting at 0xF00. Event is 0xF01 and CompIndex is 0xF02.
        /// </summary>
        internal static class EventInfo
        {
            private static readonly int MinValue = 0xF00;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Event = new Property("Event", MinValue + 0x01);
            internal static readonly Property CompIndex = new Property("CompIndex", MinValue + 0x02);
        }
        
        /// <summary>
        /// LicenseStore ids are 0xC01 (Index) and 0xC02 (Size).
        /// </summary>
        internal static class LicenseStore
        {
            private static readonly int MinValue = 0xC00;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Index = new Property("Index", MinValue + 0x01);
            internal static readonly Property Size = new Property("Size", MinValue + 0x02);
        }

        /// <summary>
        /// LicenseData starts at 0xC40, so Guid, Signed and Bulk come out as 0xC41 to 0xC43.
        /// </summary>
        internal static class LicenseData
        {
            private static readonly int MinValue = 0xC40;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Guid = new Property("Guid", MinValue + 0x01);
            internal static readonly Property Signed = new Property("Signed", MinValue + 0x02);
            internal static readonly Property Bulk = new Property("Bulk", MinValue + 0x03);
        }

        /// <summary>
        /// StreamUpdate holds one entry, PendingBytes, at 0xC80 + 0x01, giving 0xC81.
        /// </summary>
        internal static class StreamUpdate
        {
            private static readonly int MinValue = 0xC80;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property PendingBytes = new Property("PendingBytes", MinValue + 0x01);
        }

        /// <summary>
        /// DocumentDetectionSettings uses offset 0x01 for Strategy (0xCC1). It then leaves offsets
        /// 0x02 to 0x07 unassigned, so the margin ids start at 0xCC8.
        /// </summary>
        internal static class DocumentDetectionSettings
        {
            private static readonly int MinValue = 0xCC0;
            private static readonly int MaxValue = MinValue + 0xFF;

            internal static readonly Property Strategy = new Property("Strategy", MinValue + 0x01);
            /// <summary>
            /// The stored Name carries a "Trigger" prefix that the field name lacks. For example,
            /// MarginFront reports "TriggerMarginFront".
            /// </summary>
            internal static readonly Property MarginFront = new Property("TriggerMarginFront", MinValue + 0x08);
            internal static readonly Property MarginRear = new Property("TriggerMarginRear", MinValue + 0x09);
            /// <summary>
            /// The offsets are written in lowercase hex but mean the same values. 0x0a is 10, so
            /// MarginLeft is 0xCC0 + 0x0a, giving 0xCCA, and MarginRight is 0xCCB.
            /// </summary>
            internal static readonly Property MarginLeft = new Property("TriggerMarginLeft", MinValue + 0x0a);
            internal static readonly Property MarginRight = new Property("TriggerMarginRight", MinValue + 0x0b);
        }

        #endregion
    }
}
