using System;

namespace VelraTro.CAP
{
    /// <summary>
    /// Thrown by a subscriber so that CAP marks the message as failed and retries it.
    /// </summary>
    public class FailException : Exception
    {
        public FailException(string message) : base(message)
        {
        }
    }
}
