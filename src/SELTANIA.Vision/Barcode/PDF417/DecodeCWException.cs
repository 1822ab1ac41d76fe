/*
 * Exception that carries only a caller-supplied message and adds no other state.
 */
using System;

namespace SELTANIA.Vision.Barcode.PDF417
{
    public class DecodeCWException : Exception
    {
        public DecodeCWException(String m)
            : base(m)
        {
        }
    }
}
