/*
 * An Exception subtype with only a message, catchable on its own.
 */
using System;

namespace com.branovik.agent.framework.exception
{
    public class InvalidParameterException : Exception
    {
        public InvalidParameterException(string message) : base(message)
        {
        }
    }
}
