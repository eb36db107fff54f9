using System;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Base class of the exceptions the devices throw.
    /// </summary>
    public class AlrinorException : Exception
    {
        public AlrinorException()
        {
        }

        public AlrinorException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
        }
    }
}
