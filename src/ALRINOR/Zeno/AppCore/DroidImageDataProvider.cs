/*
 * Finds an embedded image in the given assemblies and decodes it into an Android Bitmap.
 */
using Android.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ALRINOR.Zeno.AppCore
{
  public class DroidImageDataProvider : IImageDataProvider
  {
    private List<Assembly> m_Assemblies;

    public DroidImageDataProvider(params Assembly[] assemblies)
    {
      m_Assemblies = assemblies.ToList<Assembly>();
    }

    public virtual object GetImageData(string name)
    {
      // Takes the first resource, in assembly order, whose name contains the given name, ignoring
      // case. For example, "logo" matches "App.Images.Logo.png", but it could match
      // "logo_small.png" first. Returns null when nothing matches.
      var search = m_Assemblies
        .SelectMany(a => a.GetManifestResourceNames()
        .Select(n => new { Resource = n, Assembly = a }))
        .Where(t => t.Resource.ToLower().Contains(name.ToLower()))
        .FirstOrDefault();

      if (search == null)
      {
        return null;
      }

      var stream = search.Assembly.GetManifestResourceStream(search.Resource);

      // copy stream to bytearray
      using (var memoryStream = new MemoryStream())
      {
        // The resource stream is copied into a byte array, because BitmapFactory decodes from
        // that.
        stream.CopyTo(memoryStream);
        var buffer = memoryStream.ToArray();
        return BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length);
      }
    }
  }
}
