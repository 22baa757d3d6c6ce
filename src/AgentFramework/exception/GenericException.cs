/*
 * A plain Exception subtype holding only a message, distinct by type.
 */
using System;

namespace com.branovik.agent.framework.exception
{
    public class GenericException : Exception
    {
        public GenericException(string message) : base(message)
        {
        }
    }
}
