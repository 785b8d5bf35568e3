// Stand-in for the client of the vendor's relay service (SrpcClient and its _arguments, namespace
// TeltaZo), compiled into TeltaZo: the service is not here, so the request goes straight to its address.
using System;
using System.Collections.Generic;
using System.Net;

namespace TeltaZo
{
    /// <summary>
    /// Named arguments of a relay call; eadd returns the bag, so calls chain.
    /// </summary>
    public class _arguments : Dictionary<string, object>
    {
        public _arguments eadd(string name, object value)
        {
            this[name] = value;
            return this;
        }
    }

    /// <summary>
    /// Makes the request named by the "uri" argument itself and returns the reply converted to T.
    /// </summary>
    public class SrpcClient
    {
        public T EventService2<T>(_arguments arguments)
        {
            using (var client = new WebClient())
            {
                string reply = client.DownloadString(Convert.ToString(arguments["uri"]));
                return (T)Convert.ChangeType(reply, typeof(T));
            }
        }
    }
}
