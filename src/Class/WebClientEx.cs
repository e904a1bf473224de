/*
 * Extends WebClient so that every request it creates carries this instance's Timeout, in
 * milliseconds.
 */
using System;
using System.Net;

namespace nest.admin.Class
{
    /// <summary>
    /// webclient超时类
    /// </summary>
    public class WebClientEx : WebClient
    {
        /// <summary>
        /// Starts at 0, so assign it before downloading.
        /// </summary>
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = this.Timeout;
            return request;
        }
    }
}
