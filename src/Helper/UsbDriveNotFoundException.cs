/*
 * An Exception subclass that adds no members of its own. Its public constructors pass an optional
 * message and inner exception to Exception, and the protected one rebuilds an instance from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace BririRo.Helper
{
    [Serializable]
    internal class UsbDriveNotFoundException : Exception
    {
        public UsbDriveNotFoundException()
        {
        }

        public UsbDriveNotFoundException(string? message) : base(message)
        {
        }

        public UsbDriveNotFoundException(string? message, Exception? innerException) : base(message, innerException)
        {
        }

        protected UsbDriveNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
