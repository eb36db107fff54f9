/*
 * Web service contract with a fixed COM interface GUID and a settable Name.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("4BAE1C03-63D9-4DB0-92EA-A40E6B095034")]
    public interface IWebService
    { 
        string Name { get; set; }
    }
}
