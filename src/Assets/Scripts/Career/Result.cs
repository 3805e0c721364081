using Allemex.Minifootball.ParseServices;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Allemex.Minifootball.Career
{
    /// <summary>
    /// Base object of a result of an operation.
    /// </summary>
    /// <typeparam name="T">Type of the response.</typeparam>
    public class Result<T>
    {
        private Exception exception;

        public bool Failed { get; set; }

        public Exception Exception
        {
            // Never null. When nothing is set, every read builds a new Exception named after
            // LocalException.None, so two reads are never the same reference.
            get { return exception ?? new Exception(LocalException.None.ToString()); }
            set { exception = value; }
        }

        public T Response { get; set; }
    }

    /// <summary>
    /// Non-generic result for operations without a response. IsDone is tracked apart from Failed.
    /// </summary>
    public class Result
    {
        private Exception exception;

        public bool Failed { get; set; }

        public bool IsDone { get; set; }

        /// <summary>
        /// The exception of the failed operation. Will return LocalException.None if result is not failed. Never returns null.
        /// </summary>
        public Exception Exception
        {
            get { return exception ?? new Exception(LocalException.None.ToString()); }
            set { exception = value; }
        }
    }
}
