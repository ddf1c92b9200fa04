using System;
using System.Linq;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// This class derived from the .NET ApplicationException class and when sending it with an
    /// exception, can pass along an additional eDNA Return Value.  Custom error handling can be
    /// done on the exception and eDNA Return value to handle it in your code.
    /// </summary>
    public class EzDNAApiNetException : System.ApplicationException
    {
        /// <summary>
        /// This holds the native return code only when the matching constructor supplied one.
        /// Otherwise it stays at its default.
        /// </summary>
        private Int32 _returnValue;
        /// <summary>
        /// The flag separates "no code given" from a real code of 0. Only the constructor that
        /// takes a return value sets it.
        /// </summary>
        private bool _returnValueSet;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EzDNAApiNetException() : base() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Text message for error</param>
        public EzDNAApiNetException(string message) : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Text message for error</param>
        /// <param name="eDNAReturnValue">eDNA return value</param>
        public EzDNAApiNetException(string message, Int32 eDNAReturnValue) : base(message)
        {
            // The code and the flag are set together, so the getter reports this value even when
            // it is 0.
            _returnValue = eDNAReturnValue;
            _returnValueSet = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Text message for error</param>
        /// <param name="innerException">Inner or internal exception</param>
        public EzDNAApiNetException(string message, Exception innerException) : base(message, innerException) { }


        /// <summary>
        /// Holds the eDNA return value
        /// </summary>
        public Int32 eDNAReturnValue
        {
            get
            {
                // Exceptions built without a return value report Int32.MinValue. This keeps 0 and
                // every other real code unambiguous.
                if (_returnValueSet == false)
                    return Int32.MinValue;

                return _returnValue;
            }
        }

    }

}
