/*
 * Exception raised for authentication failures; it can carry a message, an inner exception, or
 * both.
 */
using System;

namespace ALRINOR.Zeno.CloudStorage
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message)
        {
        }

        public AuthenticationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This reads innerException.Message, so passing null throws NullReferenceException.
        /// </summary>
        public AuthenticationException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
