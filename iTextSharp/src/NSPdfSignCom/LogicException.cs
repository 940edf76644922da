using System;

namespace NSPdfSignCom
{
    /// <summary>
    /// A refusal whose message is already the text for the user; State.ExceptionToStateMsg passes
    /// it through unchanged.
    /// </summary>
    public class LogicException : Exception
    {
        public LogicException(String message) : base(message)
        {
        }
    }
}
