using System;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// A measurement store could not be opened, created, written or read.
    /// </summary>
    public class MesDatException : Exception
    {
        public MesDatException(string message)
            : base(message)
        {
        }

        public MesDatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
