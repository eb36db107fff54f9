/*
 * Describes a web service connection with a URL and credentials, an async Connect that reports a
 * WebExceptionStatus, and Abort; credentials can be set or read through a pair of methods.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("9334CCE2-EB71-404E-896A-83543ADF07F1")]
    public interface IWebServiceConnection
    {
        string  Url { get; set; }

        string  User { get; set; }

        string  Password { get; set; }

        void  Abort();

        Task<WebExceptionStatus> Connect();

        void SetCredentials(string strUser, string strPassword);

        void GetCredentials(out string strUser, out string strPassword);
    }
}
