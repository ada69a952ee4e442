/*
 * Exception type for WinTab failures, with a default message when none is given.
 */
using System;

namespace WinTabDotnet
{
    [Serializable]
    public class WinTabException : Exception
    {
        public WinTabException() : base("WinTab internal exception occured.") {}
        public WinTabException(string es) : base(es) {}
    }
}
