/*
 * Wraps a native handle and exposes typed reads and writes of its properties, each keyed by
 * Property.PropertyId and sent through a DDevApiNative call whose status Helper.ThrowIfFail turns
 * into an exception. The base constructor leaves the handle zero, and derived types store a real
 * one through the protected Handle setter. Explicit Dispose or the finalizer releases it once.
 * Booleans travel as ints, while strings and byte data are read in two calls: first the size, then
 * a buffer of that size is filled.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Calrefen.TORMEREX
{
    public class TORMEREXObject : IDisposable
    {
        private bool _disposed = false;
        private IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// Internal, so only this assembly creates instances; the handle stays IntPtr.Zero until a
        /// derived type assigns Handle.
        /// </summary>
        internal TORMEREXObject()
        {
        }

        ~TORMEREXObject()
        {
            // Passes false to mark the finalizer path, though Dispose(bool) does the same work
            // either way.
            Dispose(false);
        }

        public virtual void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after release keeps the finalizer from running Dispose
            // again on this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native handle is destroyed on both paths, by Dispose and by the finalizer.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                try
                {
                    // A zero handle means nothing native exists, so there is nothing to destroy.
                    if (_handle != IntPtr.Zero)
                    {
                        DDevApiNative.TORMEREXDestroyHandle(_handle);
                    }
                }
                finally
                {
                    // Cleared even if TORMEREXDestroyHandle throws, so a repeated Dispose never
                    // passes the same handle to it again.
                    _handle = IntPtr.Zero;
                }
                _disposed = true;
            }
        }

		protected internal IntPtr Handle
        {
            get { return _handle; }
			// Whatever handle is stored here at disposal time is the one Dispose destroys.
			protected set { _handle = value;}
        }

        internal void SetProperty( Property property, string value )
        {
            Helper.ThrowIfFail( DDevApiNative.TORMEREXSetPropertyString( _handle, property.PropertyId, value ) );
        }
        internal void SetProperty( Property property, int value )
        {
            Helper.ThrowIfFail( DDevApiNative.TORMEREXSetPropertyInt( _handle, property.PropertyId, value ) );
        }
        internal void SetProperty( Property property, double value )
        {
            Helper.ThrowIfFail( DDevApiNative.TORMEREXSetPropertyDouble( _handle, property.PropertyId, value ) );
        }
        internal void SetProperty( Property property, bool value )
        {
            // Convert.ToInt32 maps true to 1 and false to 0.
            Helper.ThrowIfFail( DDevApiNative.TORMEREXSetPropertyInt( _handle, property.PropertyId, Convert.ToInt32(value) ) );
        }
        internal void SetProperty( Property property, byte[] value )
        {
            // Pinning stops the garbage collector from moving the array while native code reads
            // from its address.
            GCHandle pinnedArray = GCHandle.Alloc(value, GCHandleType.Pinned);
            try
            {
                IntPtr pointerToData = pinnedArray.AddrOfPinnedObject();
                int dataSize = value == null ? 0 : value.Length;

                Helper.ThrowIfFail( DDevApiNative.TORMEREXSetPropertyData( _handle, property.PropertyId, pointerToData, dataSize ) );
            }
            finally
            {
                pinnedArray.Free();

            }
        }

        internal string GetPropertyString( Property property )
        {
            string retValue = "";

            int propertyStringLength = 0;
            // The length comes first so the buffer can be sized; capacity is length plus one for
            // the terminator, so a length of 5 gives capacity 6.
            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyStringLength( _handle, property.PropertyId, out propertyStringLength ) );

            StringBuilder sb = new StringBuilder(propertyStringLength + 1);
            // The second call overwrites propertyStringLength, but that value is not used; the
            // result is read from sb.
            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyString( _handle, property.PropertyId, sb, out propertyStringLength ) );
            retValue = sb.ToString();

            return retValue;
        }
        internal int GetPropertyInt( Property property )
        {
            int retValue = 0;

            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyInt( _handle, property.PropertyId, out retValue ) );

            return retValue;
        }
        internal double GetPropertyDouble( Property property )
        {
            double retValue = 0;

            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyDouble( _handle, property.PropertyId, out retValue ) );

            return retValue;
        }
        internal bool GetPropertyBool( Property property )
        {
            int intValue = 0;

            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyInt( _handle, property.PropertyId, out intValue ) );
            // Any nonzero int becomes true and only 0 becomes false, so 2 reads back as true.
            bool retValue = Convert.ToBoolean(intValue);

            return retValue;
        }
        internal byte[] GetPropertyData( Property property )
        {
            byte[] retValue = null;
            int dataSize = 0;
            Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyDataSize( _handle, property.PropertyId, out dataSize ) );
            // The array has exactly the reported size, so a size of 16 gives 16 bytes, and 0 gives
            // an empty array.
            byte[] data = new byte[dataSize];
            GCHandle pinnedArray = GCHandle.Alloc(data, GCHandleType.Pinned);

            try
            {
                IntPtr pointerToData = pinnedArray.AddrOfPinnedObject();
                Helper.ThrowIfFail( DDevApiNative.TORMEREXGetPropertyData( _handle, property.PropertyId, pointerToData, out dataSize ) );
                // The whole buffer is returned even if the out dataSize from the second call
                // differs from its length.
                retValue = data;
            }
            finally
            {
                // Unpinning happens even when ThrowIfFail throws, and then the exception
                // propagates with no value returned.
                pinnedArray.Free();
            }

            return retValue;
        }
    }
}
