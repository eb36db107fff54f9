/*
 * Supplies image data by name as an untyped object that callers must cast.
 */
using System;

namespace ALRINOR.Zeno.AppCore
{
    public interface IImageDataProvider
    {
        Object GetImageData(String name);
    }
}
