/*
 * Exposes one map layer for an OpenStreetMap source, under a fixed COM interface GUID.
 */
using ALRINOR.Zeno.Map;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("0727C7A1-1A12-46D8-80FC-69D2844048E2")]
    public interface IOpenStreetMapService
    {
        ILayer Layer
        {
            get;
        }
    }
}
