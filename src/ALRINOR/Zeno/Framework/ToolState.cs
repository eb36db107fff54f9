/*
 * Combinable tool state bits, e.g. Enabled | Pressed is 5.
 */
using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// MapTool State
    /// </summary>
    [Flags]
    public enum ToolState
    {
        Enabled = 1,
        Disabled = 2,
        Pressed = 4
    }
}
