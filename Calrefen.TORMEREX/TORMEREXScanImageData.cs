namespace Calrefen.TORMEREX
{
    /// <summary>
    /// The data of an image read by the imager, passed with <see cref="TORMEREXImageAvailableEventArgs" />.
    /// </summary>
    public class TORMEREXScanImageData
    {
        /// <summary>
        /// Takes the image data from a scan image, which the caller disposes afterwards.
        /// No image fields are read by any caller yet, so none are copied.
        /// </summary>
        internal TORMEREXScanImageData(ScanImage scanImage)
        {
        }
    }
}
