// Stand-in for UnityEngine.Assertions.AssertionException: thrown when Assert.raiseExceptions is set.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : "\n" + userMessage)) { }
    }
}
