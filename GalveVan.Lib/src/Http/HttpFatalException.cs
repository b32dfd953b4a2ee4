/*
 * Defines an exception type whose only constructor passes its message to Exception.
 */
using System;

namespace GalveVan.Lib.Http
{
    public class HttpFatalException : Exception
    {
        public HttpFatalException(string msg) : base(msg)
        {

        }
    }
}
