/*
 * Public enumerations for the values the native device API reads and writes as plain integers:
 * reader engines and symbologies, cameras, calibration, device types, document and display flags,
 * image options, light sources, log levels and storage areas. Several are Flags enums whose
 * members are single bits meant to be combined with bitwise OR. The light-source flag masks are
 * built directly from the light-source indices. The numeric values must stay aligned with the
 * native library, because the wrapper exchanges them with it as raw integers.
 */
namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Unknown is the zero value, so an unset or unrecognised engine type reads as Unknown.
    /// </summary>
    public enum TORMEREXBcrEngineType { Unknown = 0, Hardware = 1, Software = 2 }

    public enum TORMEREXBcrLightMode { Auto = 0, On = 1, Off = 2 }

    /// <summary>
    /// One-dimensional symbologies occupy bits 0 to 5 and two-dimensional ones bits 8 to 11, so
    /// each family sits in its own byte. For example, Code128 | Qr is 2 | 2048 = 2050.
    /// </summary>
    [System.Flags]
    public enum TORMEREXBcrSymbologyFlags : uint
    {
        None = 0,
        Code39 = 1 << 0,        /*!< Code 3 of 9 symbology. */
        Code128 = 1 << 1,       /*!< Code 128 symbology. */
        Ean13 = 1 << 2,         /*!< European article number symbology. */
        Industrial2of5 = 1 << 3, /*!< Code 2 of 5 barcodes with separate guard bars (industrial interpretation). */
        Interleaved2of5 = 1 << 4,/*!< Code 2 of 5 where spaces and bars define the code (interleaved interpretation). */
        GS1Code128 = 1 << 5,    /*!< GS1 code 128 symbology. */

        Aztec = 1 << 8,         /*!< Aztec two dimensional code */
        Datamatrix = 1 << 9,    /*!< Datamatrix two dimensional code */
        Pdf417 = 1 << 10,        /*!< PDF 417 two dimensional code */
        Qr = 1 << 11,           /*!< QR two dimensional code */

        /// <summary>
        /// 0xFF sets every bit of the low byte, bits 0 to 7, including the two bits above
        /// GS1Code128 that have no named member.
        /// </summary>
        All1D = 0xFF,       /*!< Every one dimensional symbology */
        /// <summary>
        /// 0xFF00 sets bits 8 to 15, which covers Aztec (256) through Qr (2048) plus four unnamed
        /// bits.
        /// </summary>
        All2D = 0xFF00,     /*!< Every two dimensional symbology */
        /// <summary>
        /// All 32 bits are set, including bits outside both family masks.
        /// </summary>
        All = 0xFFFFFFFF    /*!< Every available symbology */
    }

    public enum TORMEREXCalibrationType
    {
        Unknown = 0,                 
        Sensor = 1,                  
        ProximitySensor = 2,         
        Geometry = 3,                
        Led = 4,                     
        White = 5,                   
        Black = 6,                   
        StatusLed = 7,               
        DocumentTrigger = 8          
    }

    public enum TORMEREXCamera { Default = 0, Document = 1, BcrEngine = 2 }

    /// <summary>
    /// There is no member for 0, so default(TORMEREXCaptureMode) is an unnamed value.
    /// </summary>
    public enum TORMEREXCaptureMode { Triggered = 1, Direct = 2, FeederOff = 3 }

    public enum TORMEREXChargingStatus { Unknown = 0, Discharging = 1, Charging = 2, Charged = 3 }


    public enum TORMEREXColor { Black = 0, Red = 1, Green = 2, Yellow = 3, Blue = 4, Magenta = 5, Cyan = 6, White = 7 }
                        

    public enum TORMEREXDeviceControlPosition
    {
        /// <summary>
        /// Eject is -1, outside the 0 to 100 range used by the positional members.
        /// </summary>
        Eject = -1,                  
        Start = 0,                   
        Middle = 50,                 
        End = 100                    
    }

    public enum TORMEREXDeviceControlType
    {
        Unknown = 0,                 
        MoveDocument = 1,            
    };


    // TORMEREXDeviceDataFlag
    [System.Flags]
    public enum TORMEREXDeviceDataFlag
    {
        /// <summary>
        /// Single bits, so several data parts can be passed together, for example Firmware |
        /// Configuration = 2 | 4 = 6.
        /// </summary>
        Bootloader = 1 << 0,         
        Firmware = 1 << 1,           
        Configuration = 1 << 2,      
        BtConfiguration = 1 << 3,    
        Calibration = 1 << 4,        
        FirmwareExt = 1 << 5,        
        ConfigurationExt = 1 << 6,   
        GenericData = 1 << 7,        
        FirmwareBcr = 1 << 8,
        /// <summary>
        /// Volatile is bit 14 (16384), well apart from the data-part bits 0 to 8.
        /// </summary>
        Volatile = 1 << 14,          
        /// <summary>
        /// 0 &lt;&lt; 0 is simply 0, the empty combination.
        /// </summary>
        Nothing = 0 << 0             
    }

    public enum TORMEREXDeviceType
    {
        Unknown = 0,
        SWIPE = 1,
        /// <summary>
        /// 0x4001 is the SWIPE value 1 with bit 14 (0x4000) also set.
        /// </summary>
        SWIPEBT = 0x4001,            
        PENTA = 3,
        BGR05 = 5,
        BGR06 = 6,
        ID1 = 7,
        VDEV = 0x8000,
        /// <summary>
        /// 0x8006 is the VDEV bit 0x8000 combined with the BGR06 value 6.
        /// </summary>
        VBGR = 0x8006
    }

    [System.Flags]
    public enum TORMEREXDisplayShowFlag
    {
        Text = 1 << 0,               
        Image = 1 << 1,              
        UseData = 1 << 2,            
        /// <summary>
        /// Default is the same value as Text (1), so the two compare equal.
        /// </summary>
        Default = Text               
    }

    public enum TORMEREXDocumentShape
    {
        Unknown = 0,                 
        Id1 = 1,                     
        Id2 = 2,                     
        Id3 = 3,                     
        /// <summary>
        /// Other is 0xFFFF, far above the numbered shapes.
        /// </summary>
        Other = 0xFFFF               
    }

    [System.Flags]
    public enum TORMEREXDocumentStatusFlag
    {
        IsDocPresent = 1 << 0,         
        IsDocInserted = 1 << 1,        
        IsDocError = 1 << 2,           
        IsDocMoving = 1 << 3,          
        IsDocEjected = 1 << 4,         
        IsDocFlipped = 1 << 5          
    }


    public enum TORMEREXFeedbackMode
    {
        /// <summary>
        /// The Description attributes can be read via reflection to get display strings. They do
        /// not change the numeric values.
        /// </summary>
        [System.ComponentModel.Description("Unknown Mode")]Unknown = 0,
        [System.ComponentModel.Description("Firmware Feedback")]Firmware = 1,
        [System.ComponentModel.Description("API Status Feedback")]Api = 2,
        [System.ComponentModel.Description("Mixed Feedback")]Mixed = 3,
        [System.ComponentModel.Description("API All Feedback")]ApiAll = 4
    }

    public enum TORMEREXFeederMode
    {
        AutoFeed = 0,                
        Locked = 1                   
    }


    public enum TORMEREXImageFormat
    {
        Raw = 0,                     
        Jpeg = 1,                    
        Png = 2,                     
        Bmp = 3                      
    }

    [System.Flags]
    public enum TORMEREXImageRequestFlag
    {
        None = 0,                      
        /// <summary>
        /// Bits 8 and 9 are unused. CheckUvDull is bit 10 (1024).
        /// </summary>
        Nolight = (1 << 0),            
        Cropped = (1 << 1),            
        Portrait = (1 << 2),           
        Rawcolor = (1 << 3),           
        Mrz = (1 << 4),                
        Barcode = (1 << 5),            
        Rotation = (1 << 6),           
        ShowAmbient = (1 << 7),        
        CheckUvDull = (1 << 10)        
    }

    /// <summary>
    /// The attribute makes the compiler warn wherever this enum is referenced.
    /// </summary>
    [System.Obsolete("Enumeration TORMEREXImageResolution is deprecated, please use enumeration TORMEREXSensorResolution instead.")]
    public enum TORMEREXImageResolution
    {
        /// <summary>
        /// Autoselect is -1, below the Low to Thumbnail range of 0 to 16.
        /// </summary>
        Autoselect = -1,               
        Low = 0,                       
        Default = 7,                   
        High = 15,                     
        Thumbnail = 16                 
    }

    public enum TORMEREXImageType
    {
        Default = 0,                 
        Sensor = 1,                  
        Cropped = 2                  
    }


    public enum TORMEREXLightSource
    {
        Ir = 0,                      
        White = 1,                   
        Uv = 2,
        Red = 3,
        Coaxial = 4,                 
        Oblique = 5,                 
        /// <summary>
        /// Ovd is 8, which leaves gaps at 6 and 7.
        /// </summary>
        Ovd = 8                      
    }


    [System.Flags]
    public enum TORMEREXLightSourceFlags
    {
        None = 0x0,                  
        /// <summary>
        /// Each flag is 1 shifted left by the matching TORMEREXLightSource index, so Ir is 1, White
        /// 2, Uv 4 and Red 8. A mask of several sources is the OR of these.
        /// </summary>
        Ir = 1 << (int)TORMEREXLightSource.Ir,           
        White = 1 << (int)TORMEREXLightSource.White,         
        Uv = 1 << (int)TORMEREXLightSource.Uv,
        Red = 1 << (int)TORMEREXLightSource.Red,
        Coaxial = 1 << (int)TORMEREXLightSource.Coaxial,     
        /// <summary>
        /// Ovd is 1 &lt;&lt; 8 = 256. Oblique (5) has no flag here, so bit 5 has no name.
        /// </summary>
        Ovd = 1 << (int)TORMEREXLightSource.Ovd,             
        /// <summary>
        /// ~0 sets every bit (value -1), so the mask matches any light source.
        /// </summary>
        Any = ~0                     
    }


    public enum TORMEREXLogLevel
    {
        None = 0,                    
        Fatal = 1,                   
        Error = 2,                   
        Warn = 3,                    
        Info = 4,                    
        Debug = 5,                   
        Trace = 6                    
    }


    public enum TORMEREXMaintenanceMode
    {
        Default = 0,                 
        SensorPcbOff = 1,            
    }

    public enum TORMEREXNvramId
    {
        Default = 0,                 

    }
}
