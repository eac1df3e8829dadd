/*
 * Exception type for the DataMatrix code, carrying a message and, optionally, the exception that
 * caused it.
 */
namespace IEC16022Sharp
{
    using System;

    public class DataMatrixException : Exception
    {
        public DataMatrixException(string message) : base(message)
        {
        }

        public DataMatrixException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
