namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Document detection settings of a device.
    /// See <see cref="TORMEREXDevice.GetDocumentDetectionSettings" /> and <see cref="TORMEREXDevice.SetDocumentDetectionSettings" />.
    /// </summary>
    public class TORMEREXDocumentDetectionSettings
    {
        /// <summary>
        /// Name of the document detection strategy; see <see cref="TORMEREXDevice.GetDocumentDetectionStrategies" />.
        /// </summary>
        public string Strategy { get; set; }

        /// <summary>
        /// Trigger margin at the front.
        /// </summary>
        public int MarginFront { get; set; }

        /// <summary>
        /// Trigger margin at the rear.
        /// </summary>
        public int MarginRear { get; set; }

        /// <summary>
        /// Trigger margin at the left.
        /// </summary>
        public int MarginLeft { get; set; }

        /// <summary>
        /// Trigger margin at the right.
        /// </summary>
        public int MarginRight { get; set; }
    }
}
