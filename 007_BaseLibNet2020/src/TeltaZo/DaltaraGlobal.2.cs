using System;
using System.Collections.Generic;
using System.Net;

namespace TeltaZo
{
    public partial class DaltaraGlobal
    {
        /// <summary>
        /// The address of the relay service web requests go through; null (as here) sends them
        /// straight to the public endpoint. Subclasses override to supply one.
        /// </summary>
        public virtual string CUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The client of the relay service.
        /// </summary>
        public readonly SrpcClient SrpcC = new SrpcClient();
    }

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
    /// Stand-in for the client of the vendor's relay service (not available here): it makes the
    /// request named by the "uri" argument itself and returns the reply converted to T.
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
