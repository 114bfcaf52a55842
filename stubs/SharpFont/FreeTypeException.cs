// Stand-in for SharpFont (a FreeType binding): the exception thrown when a FreeType call returns an error code.
using System;

namespace SharpFont
{
    public class FreeTypeException : Exception
    {
        public FreeTypeException(Error error)
            : base("FreeType error: " + error)
        {
            Error = error;
        }

        public Error Error { get; }
    }
}
