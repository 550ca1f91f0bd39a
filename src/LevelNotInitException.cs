/*
 * Exception that carries only a message, which it passes to the base class.
 */
using System;

namespace RenriLia
{
    public class LevelNotInitException : Exception
    {
        public LevelNotInitException(string message) : base(message)
        {
        }
    }
}
