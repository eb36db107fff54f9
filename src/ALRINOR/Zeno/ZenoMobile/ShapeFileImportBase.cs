/*
 * Provides the shared base for layer-file importers. Subclasses implement LoadLayers and can get
 * the spatial reference and datum transformation through the virtual properties. The base builds
 * field sets and turns coordinate values into points. The point's type depends on whether its
 * datum carries a geoid. Load errors go out through a guarded event, so a failing subscriber
 * cannot interrupt an import.
 */
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    public abstract class ShapeFileImportBase : ILayerFileImportController, ILayerFileImportControllerEvents
    {
        /// <summary>
        /// Static, so every subclass shares this one logger, which is keyed on the base type.
        /// </summary>
        protected static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public event LayerFileImportControllerEvents.OnLoadLayerErrorHandler OnLoadLayerError;

        public virtual ISpatialReference SpatialReference { get; set; }
        public virtual IDatumTransformation Transformation { get; set; }

        public abstract List<ILayer> LoadLayers(string filePath, IProgressTransaction progressTransaction);

        /// <summary>
        /// Appends a string field named "Picture" whose content domain accepts every value. The
        /// field goes into the caller's collection; nothing is returned.
        /// </summary>
        public void AddDefaultField(IFields flds)
        {
            IField field = new FieldClass();
            field.Name = "Picture";
            field.AliasName = Strings.Picture;
            field.Type = alrinorFieldType.alrinorFieldTypeString;
            IContentDomain contentDomain = new ContentDomainClass();
            contentDomain.Type = alrinorContentDomainType.alrinorContentTypeAcceptAll;
            field.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)contentDomain;
            flds.AddField(field);
        }

        /// <summary>
        /// Each name becomes a string field whose alias is the raw name. For an
        /// AsciiImportController, the stored name comes from its workspace's GenerateFieldName. A
        /// field is skipped when its resulting name already exists, so ["A","A","B"] adds A once
        /// and then B. With no target collection, a new one is created and returned.
        /// </summary>
        public IFields AddFields(string[] fieldNames, IFields addInto = null)
        {
            IFields fieldsTarget = addInto ?? new FieldsClass();
            IFields fieldList = fieldsTarget;
            foreach (var strField in fieldNames)
            {
                var f = new FieldClass
                {
                    AliasName = strField,
                    Name = (this is AsciiImportController) ? ((IWorkspaceValidator)((AsciiImportController)this).
                        Workspace).GenerateFieldName(strField) : strField,
                    Type = alrinorFieldType.alrinorFieldTypeString
                };

                if (fieldList.FindFieldByName(f.Name) == null)
                {
                    fieldList.AddField(f);
                }
            }
            return fieldList;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so the decimal separator must be '.'. A null, empty
        /// or whitespace z becomes 0, but a malformed x or y throws.
        /// </summary>
        static public IPoint ConvertVectorToPoint(string x, string y, string z, ISpatialReference spatialReference)
        {
            return ConvertVectorToPoint(
                double.Parse(x, CultureInfo.InvariantCulture),
                double.Parse(y, CultureInfo.InvariantCulture),
                string.IsNullOrWhiteSpace(z) ? 0 : double.Parse(z, CultureInfo.InvariantCulture),
                spatialReference);

        }

        /// <summary>
        /// A NaN z is stored as 0. The point type is ORed with projected when the datum has no
        /// geoid, and with projected-orthometric when it has one. That check reads
        /// point.SpatialReference.Datum, so the reference must carry a datum.
        /// </summary>
        static public IPoint ConvertVectorToPoint(double x, double y, double z, ISpatialReference spatialReference)
        {
            var point = new PointClass
            {
                X = x,
                Y = y,
                Z = (double.IsNaN(z)) ? 0 : z,
                SpatialReference = spatialReference
            };
            point.Type = point.Type | (point.SpatialReference.Datum.Geoid == null ? alrinorPointType.alrinorPointTypeProjected : alrinorPointType.alrinorPointTypeProjectedOrthometric);
            return point;
        }

        /// <summary>
        /// Any exception thrown by a handler is logged and swallowed, so reporting an error never
        /// aborts the caller.
        /// </summary>
        protected void InvokeOnLoadLayerError(string args, string errorMessage)
        {
            try
            {
                if (OnLoadLayerError != null)
                {
                    OnLoadLayerError(args, errorMessage);
                }
            }
            catch (Exception exception)
            {
                log.Error(exception.Message, exception);
            }
        }
    }
}
