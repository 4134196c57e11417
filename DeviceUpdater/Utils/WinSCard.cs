/*
 * Wraps the winscard PC/SC calls so callers can open a context, list reader names, connect
 * directly to one reader and send it escape commands. Calls go in order: EstablishContext,
 * ListReaders to pick a name, Connect with that name, Control as often as needed, then Disconnect
 * with the same handle. Every non-zero status becomes a Win32Exception through ThrowIfFail, except
 * "no readers available" in ListReaders.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace DeviceUpdater.Utils
{
    /// <summary>
    /// The PC/SC functions the smart-card and RFID readers are reached with (winscard).
    /// </summary>
    internal static class WinSCard
    {
        private const int SCARD_SCOPE_USER = 0;
        private const int SCARD_SHARE_DIRECT = 3;
        private const int SCARD_LEAVE_CARD = 0;
        private const int SCARD_E_NO_READERS_AVAILABLE = unchecked((int)0x8010002E);
        /// <summary>
        /// SCARD_CTL_CODE(3500): the reader's escape command.
        /// </summary>
        private const int IOCTL_CCID_ESCAPE = (0x31 << 16) | (3500 << 2);

        [DllImport("winscard.dll")]
        private static extern int SCardEstablishContext(int dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll", CharSet = CharSet.Ansi)]
        private static extern int SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref int pcchReaders);

        [DllImport("winscard.dll", CharSet = CharSet.Ansi)]
        private static extern int SCardConnect(IntPtr hContext, string szReader, int dwShareMode, int dwPreferredProtocols, out IntPtr phCard, out int pdwActiveProtocol);

        [DllImport("winscard.dll")]
        private static extern int SCardDisconnect(IntPtr hCard, int dwDisposition);

        [DllImport("winscard.dll")]
        private static extern int SCardControl(IntPtr hCard, int dwControlCode, byte[] lpInBuffer, int cbInBufferSize, byte[] lpOutBuffer, int cbOutBufferSize, out int lpBytesReturned);

        public static IntPtr EstablishContext()
        {
            IntPtr context;
            ThrowIfFail(SCardEstablishContext(SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, out context));
            return context;
        }

        /// <summary>
        /// The names of the readers; the library returns them as one buffer of zero-terminated
        /// names. No reader attached is an empty list.
        /// </summary>
        public static string[] ListReaders(IntPtr context)
        {
            int size = 0;
            // The first call passes no buffer, so the library only writes the needed length into
            // size.
            int result = SCardListReaders(context, null, null, ref size);
            if (result == SCARD_E_NO_READERS_AVAILABLE)
            {
                return new string[0];
            }
            ThrowIfFail(result);
            // The second call fills the buffer and sets size to the length actually written.
            byte[] buffer = new byte[size];
            ThrowIfFail(SCardListReaders(context, null, buffer, ref size));
            // The names arrive as zero-terminated strings with an extra zero at the end, so
            // RemoveEmptyEntries drops the empty tail; "A\0B\0\0" with size 5 gives ["A", "B"].
            return Encoding.ASCII.GetString(buffer, 0, size).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static IntPtr Connect(IntPtr context, string readerName)
        {
            IntPtr card;
            int protocol;
            // Direct sharing with no preferred protocol opens the reader itself, so no card has to
            // be present; the negotiated protocol is discarded.
            ThrowIfFail(SCardConnect(context, readerName, SCARD_SHARE_DIRECT, 0, out card, out protocol));
            return card;
        }

        public static void Disconnect(IntPtr card)
        {
            ThrowIfFail(SCardDisconnect(card, SCARD_LEAVE_CARD));
        }

        /// <summary>
        /// Sends the command to the reader itself and returns its response.
        /// </summary>
        public static byte[] Control(IntPtr card, byte[] command)
        {
            // A response longer than 258 bytes cannot be received into this buffer.
            byte[] response = new byte[258];
            int length;
            ThrowIfFail(SCardControl(card, IOCTL_CCID_ESCAPE, command, command.Length, response, response.Length, out length));
            // Trims the buffer to the bytes returned, so a 2-byte reply gives a 2-byte array.
            Array.Resize(ref response, length);
            return response;
        }

        private static void ThrowIfFail(int result)
        {
            if (result != 0)
            {
                // The status code is kept as the exception's NativeErrorCode.
                throw new Win32Exception(result);
            }
        }
    }
}
