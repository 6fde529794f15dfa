// Stand-in of FullSerializer: fsResult, the outcome of a serializer call.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        readonly string failure;

        fsResult(string failure)
        {
            this.failure = failure;
        }

        internal static fsResult Success => new fsResult(null);

        internal static fsResult Fail(string message) => new fsResult(message);

        /// <summary>Throws when the call failed (this stand-in raises no warnings).</summary>
        public void AssertSuccessWithoutWarnings()
        {
            if (failure != null)
                throw new Exception("FullSerializer: " + failure);
        }
    }
}
