/*
 * Builds a request for a URI with WebRequest.Create, and the cast throws for schemes that do not
 * yield an HttpWebRequest.
 */
using System;
using System.Net;
namespace System.Net
{
    class HttpRequreUtils
    {
        public HttpRequreUtils()
        {

        }
        public static HttpWebRequest createHttpWebReqest(Uri uri)
        {
            return (HttpWebRequest)WebRequest.Create(uri);
        }

    }
}
