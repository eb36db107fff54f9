/*
 * Carries the list of layers to export between view models in an MvvmCross bundle, stored as one
 * XML-serialized list of ExportInfo entries under the Layers key. AddToBundle appends one entry
 * per call, and LoadFromBundle reads the list back. The base constructor fetches the shared
 * notification manager for subclasses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using MvvmCross.Core.ViewModels;

using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Framework;
using System.Xml.Serialization;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.ZenoMobile
{
	public abstract class LayerExportControllerBase
    {
        protected INotificationManager m_NotificationManager;
        public class BundleParameters
        {
            public const string Layers = "Layers";

            public static void AddToBundle(IMvxBundle bundle, IEnumerable<ILayer> layers, IProject project = null)
            {
                // Without an explicit project, the application's current project is used.
                project = project ?? ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;

                ExportInfo info = new ExportInfo();
                info.ProjectRoot = project.GetPath(ProjectPathType.Root);
                info.LayerNames = new List<string>();
                info.LayerNames.AddRange(layers.Select((ILayer item) => {return item.Name;}));

                // Existing entries are read back and the new one is appended, so calling
                // AddToBundle for two projects stores both; entries for the same project are not
                // merged.
                List<ExportInfo> exportInfos = null;
                if (bundle.Data.ContainsKey(Layers))
                {
                    exportInfos = LoadFromBundle(bundle);
                }
                else
                {
                    exportInfos = new List<ExportInfo>();
                }

                exportInfos.Add(info);

                // The whole list is serialized again and replaces the previous string value under
                // the key.
                StringWriter sw = new StringWriter();
                new XmlSerializer(typeof(List<ExportInfo>)).Serialize(sw, exportInfos);
                if (bundle.Data.ContainsKey(Layers))
                {
                    bundle.Data[Layers] = sw.ToString();
                }
                else
                {
                    bundle.Data.Add(Layers, sw.ToString());
                }
            }

            /// <summary>
            /// Expects the Layers key to exist, as written by AddToBundle.
            /// </summary>
            internal static List<ExportInfo> LoadFromBundle(IMvxBundle bundle)
            {
                return new XmlSerializer(typeof(List<ExportInfo>)).Deserialize(new StringReader(bundle.Data[Layers])) as List<ExportInfo>;
            }
        }


        public LayerExportControllerBase()
        {
            m_NotificationManager = NotificationManager.GetInstance();
        }

        /// <summary>
        /// One entry per AddToBundle call: the project root path and the names of the layers to
        /// export from it.
        /// </summary>
        public class ExportInfo
        {
            public string ProjectRoot {get;set;}
            public List<string> LayerNames {get;set;}
        }
    }
}
