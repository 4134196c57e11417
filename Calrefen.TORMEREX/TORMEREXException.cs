using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// An exception that is thrown, when a native DDevAPI function returns an error.
    /// </summary>
    public class TORMEREXException : Exception
    {
        private readonly TORMEREXResult _resultCode;

        internal TORMEREXException()
            : base(getExceptionMessage())
        {
            // The native last error is read when the exception is built, so it must be constructed
            // right after the failing call, before any other native call.
            _resultCode = (TORMEREXResult)getLastError();
        }

        internal TORMEREXException(Exception innerException)
            : base(getExceptionMessage(), innerException)
        {
            _resultCode = (TORMEREXResult)getLastError();
        }

        internal TORMEREXException(TORMEREXResult resultCode)
            : base(getExceptionMessage(resultCode))
        {
            this._resultCode = resultCode;
        }

        internal TORMEREXException(TORMEREXResult resultCode, Exception innerException)
            : base(getExceptionMessage(resultCode), innerException)
        {
            this._resultCode = resultCode;
        }

        /// <summary>
        /// Int32 codes are cast to TORMEREXResult without validation, so ResultCode may hold a value the
        /// enum does not name.
        /// </summary>
        internal TORMEREXException(Int32 resultCode)
            : base(getExceptionMessage(resultCode))
        {
            this._resultCode = (TORMEREXResult)resultCode;
        }

        internal TORMEREXException(Int32 resultCode, Exception innerException)
            : base(getExceptionMessage(resultCode), innerException)
        {
            this._resultCode = (TORMEREXResult)resultCode;
        }

        /// <summary>
        /// Result code of the native command.
        /// </summary>
        public TORMEREXResult ResultCode
        {
            get { return _resultCode; }
        }


        private static Int32 getLastError()
        {
            return DDevApiNative.TORMEREXGetLastError();
        }

        private static String getExceptionMessage()
        {
            return getExceptionMessage(getLastError());
        }

        private static String getExceptionMessage(TORMEREXResult resultCode)
        {
            return getExceptionMessage((Int32)resultCode);
        }

        /// <summary>
        /// The description is fetched from the native library for this code, so the message text
        /// comes entirely from the native side.
        /// </summary>
        private static String getExceptionMessage(Int32 resultCode)
        {
            // get the error-description of errorDesc
            String message = Helper.ConvertNativePtr2String(
                DDevApiNative.TORMEREXGetErrorDescription(resultCode)
            );

            return message;
        }
    }
}
