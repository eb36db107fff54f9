/*
 * Prepares a plain-text export of feature layers and supports it. CreateExportData walks each
 * feature layer's cursor and turns every vertex of every feature into one ';'-separated line,
 * collected per layer in a CommonLayerStruct. CreateZipFiles then writes each layer's lines to a
 * text file and compresses it into the target folder. ApplicationController lists the app's open
 * project, and GeoDbUtilities opens a project by its root folder. The ProgressTransactionSections
 * extensions track step-based progress through a table keyed by the transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.ZenoMobile;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// The rows of one exported layer: the layer name and one ';'-separated line per vertex
    /// (object id, vertex number, X, Y, Z, then the attribute values).
    /// </summary>
    public class CommonLayerStruct
    {
        public string Name { get; set; }
        public List<string> Lines { get; } = new List<string>();
    }

    /// <summary>
    /// The application's view of its projects for the export.
    /// </summary>
    public class ApplicationController
    {
        /// <summary>
        /// The project the app has open, if any.
        /// </summary>
        public IEnumerable<IProject> GetOpenedProjects()
        {
            IProject project = ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;
            // Yields zero or one project, since the app exposes a single Project property.
            return project == null ? new IProject[0] : new[] { project };
        }
    }

    public static class ApplicationControllerFactory
    {
        public static ApplicationController GetApplicationController()
        {
            return new ApplicationController();
        }
    }

    public static class CommonExportUtilities
    {
        private const string EXT_ARCHIVE = ".txt.zip";

        /// <summary>
        /// Writes each layer as "name.txt" into the archive "name.txt.zip" in the folder.
        /// </summary>
        public static void CreateZipFiles(string strFolder, ISystemSettings settings, List<CommonLayerStruct> layers)
        {
            foreach (CommonLayerStruct layer in layers)
            {
                // Each layer gets its own temporary folder named by a new Guid, so text files from
                // different runs cannot collide. The finally block removes the folder even when
                // writing or compressing throws.
                string strTmpDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(strTmpDir);
                try
                {
                    string strText = Path.Combine(strTmpDir, layer.Name + ".txt");
                    File.WriteAllLines(strText, layer.Lines);
                    // For example, a layer named Roads yields Roads.txt, compressed into
                    // Roads.txt.zip in strFolder.
                    new AppCore.CompressionEngine().CompressFiles(new[] { strText }, Path.Combine(strFolder, layer.Name + EXT_ARCHIVE));
                }
                finally
                {
                    Directory.Delete(strTmpDir, true);
                }
            }
        }
    }

    /// <summary>
    /// The steps of a progress transaction: a section of a given number of steps, each begun and
    /// ended with a description.
    /// </summary>
    public static class ProgressTransactionSections
    {
        private class Section
        {
            public int Steps;
            public int Done;
        }

        /// <summary>
        /// The ConditionalWeakTable attaches a step count to a transaction without keeping the
        /// transaction alive; the entry goes away with the transaction.
        /// </summary>
        private static readonly ConditionalWeakTable<IProgressTransaction, Section> s_sections = new ConditionalWeakTable<IProgressTransaction, Section>();

        public static void BeginSection(this IProgressTransaction transaction, int nSteps)
        {
            // A new section replaces any earlier one on the same transaction. Step counts below 1
            // become 1, so End never divides by zero.
            s_sections.AddOrUpdate(transaction, new Section { Steps = Math.Max(nSteps, 1) });
            transaction.Report(0);
        }

        public static void Begin(this IProgressTransaction transaction, string strDescription)
        {
            // Cancellation is checked at the start of each step, before the description changes.
            transaction.ThrowIfCancellationRequested();
            transaction.Description = strDescription;
        }

        public static void End(this IProgressTransaction transaction, string strDescription, int nSteps)
        {
            transaction.Description = strDescription;
            if (s_sections.TryGetValue(transaction, out Section section))
            {
                section.Done += nSteps;
                // Progress is the share of steps done, capped at 100. With Steps = 4, ending one
                // step reports 25, and ending five steps in total still reports 100. Without a
                // section, only the description changes.
                transaction.Report(Math.Min(100f, 100f * section.Done / section.Steps));
            }
        }

        public static void End(this IProgressTransaction transaction, string strDescription)
        {
            transaction.Description = strDescription;
            transaction.Report(100);
        }

        public static void End(this IProgressTransaction transaction)
        {
            transaction.Report(100);
        }

        public static void WhenDone(this IProgressTransaction transaction, string strDescription)
        {
            transaction.Description = strDescription;
        }
    }
}

namespace ALRINOR.Zeno.AppCore.CSVInterop
{
    public static class ExportUtilities
    {
        /// <summary>
        /// One CommonLayerStruct per feature layer, its lines read from every feature's vertices.
        /// Projected coordinates get three decimals, geographic ones full precision.
        /// </summary>
        public static List<CommonLayerStruct> CreateExportData(IProject project, IEnumerable<IFeatureLayer> layers, ISystemSettings settings)
        {
            var result = new List<CommonLayerStruct>();
            foreach (IFeatureLayer layer in layers)
            {
                var data = new CommonLayerStruct { Name = ((ILayer)layer).Name };
                IFeatureClass featureClass = layer.FeatureClass;
                IFields fields = ((ITable)featureClass).Fields;
                IFeatureCursor cursor = featureClass.Search(null, false);
                IFeatureObject feature;
                while ((feature = cursor.NextFeature()) != null)
                {
                    var values = new List<string>();
                    for (int i = 0; i < fields.NumFields; i++)
                    {
                        object value = feature.GetValue(i);
                        // Geometry values and other COM objects are left out, so only plain field
                        // values reach the attribute text.
                        if (!(value is IGeometry) && !(value is ComObjectRoot))
                            values.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    // The attribute text is built once per feature and repeated on every vertex
                    // line. With no plain fields it is empty, and each line ends with a trailing
                    // ';'.
                    string strAttributes = string.Join(";", values);
                    IGeometry shape = AppUtilities.GetShape(feature);
                    IPointCollection points = cast<IPointCollection>.obj(shape);
                    IPoint single = cast<IPoint>.obj(shape);
                    // The vertex count comes from whichever lookup succeeds. It is NumPoints for a
                    // point collection and 1 for a single point. For any other shape it is 0, and
                    // the feature gives no lines.
                    int nCount = points != null ? points.NumPoints : single != null ? 1 : 0;
                    for (int n = 0; n < nCount; n++)
                    {
                        IPoint point = points != null ? points.get_Point(n) : single;
                        bool bProjected = point.SpatialReference != null && ((ComObjectRoot)point.SpatialReference).TryCast<IProjectedCoordinateSystem>();
                        // Projected coordinates get three decimals, so 1.5 becomes "1.500".
                        // Geographic ones use "R", so the text parses back to the same double.
                        string strFormat = bProjected ? "F3" : "R";
                        // The vertex number n counts from 0 within each feature.
                        data.Lines.Add(string.Join(";", feature.ObjId.ToString(CultureInfo.InvariantCulture), n.ToString(CultureInfo.InvariantCulture),
                            point.X.ToString(strFormat, CultureInfo.InvariantCulture), point.Y.ToString(strFormat, CultureInfo.InvariantCulture),
                            point.Z.ToString(strFormat, CultureInfo.InvariantCulture), strAttributes));
                    }
                }
                result.Add(data);
            }
            return result;
        }
    }
}

namespace ALRINOR.Zeno.Portable
{
    public static class GeoDbUtilities
    {
        /// <summary>
        /// Opens the app's project whose root folder is strRoot; the time stamp is the time of
        /// opening.
        /// </summary>
        public static IProject OpenProject(string strRoot, bool bReadOnly, out DateTime timestamp)
        {
            // The time stamp is taken before the lookup, so it is set even when no project
            // matches.
            timestamp = DateTime.Now;
            // The root path must match by exact, case-sensitive string equality. Without a match,
            // null is returned and nothing is opened.
            IProject project = ((IProjectManagement)ZenoApp.GetInstance()).Projects.FirstOrDefault(item => item.GetPath(ProjectPathType.Root) == strRoot);
            if (project != null)
                project.Open();
            return project;
        }
    }
}
