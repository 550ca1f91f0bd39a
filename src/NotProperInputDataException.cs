/*
 * An exception that carries only a message, handed unchanged to the base Exception.
 */
using System;

namespace RenriLia
{
    public class NotProperInputDataException : Exception
    {
        public NotProperInputDataException(string message) : base(message)
        {
        }
    }
}
