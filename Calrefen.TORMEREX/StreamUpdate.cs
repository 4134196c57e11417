using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// A stream update of the device: the update data is written in blocks.
    /// Disposing the object completes the update.
    /// </summary>
    internal class StreamUpdate : TORMEREXDeviceModule
    {
        /// <summary>
        /// Starts a stream update of the device.
        /// </summary>
        /// <param name="device">The device to update</param>
        /// <param name="flags">Kind of the update data</param>
        /// <param name="totalSize">Number of bytes that will be written in total</param>
        /// <param name="blockSize">Size of the blocks that will be written</param>
        internal StreamUpdate(TORMEREXDevice device, TORMEREXDeviceDataFlag flags, long totalSize, long blockSize)
            : base(device)
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateStreamUpdateHandle(Device.Handle, flags, totalSize, blockSize);
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Writes a block of the update data. Blocks until it is written.
        /// </summary>
        /// <param name="data">The block to write</param>
        internal void Write(byte[] data)
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXStreamUpdateWrite(Handle, data, data.Length));
        }
    }
}
