/*
 * Lists the map layers a web map service supports; the Guid attribute fixes its COM interface
 * identity.
 */
using ALRINOR.Zeno.Map;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("8B752A75-C741-4A32-92F2-72E3C9F80011")]
    public interface IWebMapServiceDescription
    {
        IEnumerable<ILayer> GetSupportedLayers();
    }
}
