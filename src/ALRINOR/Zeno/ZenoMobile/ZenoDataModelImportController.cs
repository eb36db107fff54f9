/*
 * Imports an XML data-model file into new shapefile feature classes and returns one feature layer
 * per defined layer. LoadLayers streams the file with a single forward-only XmlReader, finds the
 * Datasets element and passes its Schema and Layers children to ReadSchema and ReadLayers, each of
 * which reads until its own end tag. ReadSchema fills the domain dictionaries and m_dicDatasets,
 * and ReadFields resolves Domain attributes against those dictionaries. ReadLayer looks datasets
 * up by name, so a Schema must be read before the Layers that use it. Every layer that gets a
 * feature class is kept in m_dicLayers, which LoadLayers returns, and any failure deletes the
 * feature classes created so far.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using I = System.Collections.Generic.IEnumerable<string>;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Builds layers from the XML model, keeping parse state in instance fields between the Read
    /// methods, so one instance should run one LoadLayers call at a time.
    /// </summary>
    public class ZenoDataModelImportController : ShapeFileImportBase, ILayerFileImportController
    {
        /// <summary>
        /// Shapefile workspace on the project root folder, opened once in the constructor; every
        /// feature class ReadLayer creates is written there.
        /// </summary>
        private readonly IFeatureWorkspace m_wksp;

        /// <summary>
        /// Set by the caller through SpatialReference and copied into every geometry definition
        /// ReadLayer builds, so it must be assigned before LoadLayers.
        /// </summary>
        private ISpatialReference m_spatialRef;
        /// <summary>
        /// Dataset definitions keyed by their Name attribute; replaced by a new dictionary for each
        /// Schema element ReadSchema reads.
        /// </summary>
        private Dictionary<string, Dataset> m_dicDatasets;
        /// <summary>
        /// Layers created in the current import, keyed by layer name; LoadLayers returns its
        /// values, and CleanUp deletes their feature classes.
        /// </summary>
        private Dictionary<string, IFeatureLayer> m_dicLayers;
        /// <summary>
        /// List domains keyed by domain Name, replaced for each Domains element; List fields find
        /// their domain here through their Domain attribute.
        /// </summary>
        private Dictionary<string, IListDomain> m_dicListDomain;
        /// <summary>
        /// Numeric domains keyed by domain Name, replaced for each Domains element; Number fields
        /// with a Domain attribute look up their range domain here.
        /// </summary>
        private Dictionary<string, INumericDomain> m_dicNumericDomain;

        /// <summary>
        /// Only the layer dictionary is created here; the other dictionaries are created when their
        /// XML sections are read.
        /// </summary>
        public ZenoDataModelImportController()
        {
            m_dicLayers = new Dictionary<string, IFeatureLayer>();

            IProject project = ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;
            var wkspFactory = new ShapefileWorkspaceFactoryClass();
            // Opens the workspace on the project root path, so created shapefiles land next to the
            // project files and name clashes are checked in that same folder.
            m_wksp = (IFeatureWorkspace)((IWorkspaceFactory)wkspFactory).OpenWorkspace(project.GetPath(ProjectPathType.Root), null);
        }

        /// <summary>
        /// Undoes a partial import by deleting the dataset behind each collected layer's feature
        /// class, then empties the dictionary so LoadLayers returns an empty list.
        /// </summary>
        private void CleanUp()
        {
            foreach (var layer in m_dicLayers)
            {
                // A failed delete is only logged, so the remaining layers are still deleted.
                try
                {
                    ((IDataset)layer.Value.FeatureClass).Delete();
                }
                catch (Exception ex)
                {
                    log.Debug("Failed to clean up the layers.", ex);
                }
            }

            m_dicLayers.Clear();
        }

        /// <summary>
        /// Maps a field's Kind attribute to a date, time or date-and-time domain; any other value,
        /// including an empty string, keeps the date-and-time default set before the switch.
        /// </summary>
        private IDateTimeDomain CreateDateTimeDomain(String strKind)
        {
            IDateTimeDomain domain = new DateTimeDomainClass();
            alrinorDateDomainType type = alrinorDateDomainType.alrinorDateTimeDomain;
            switch (strKind)
            {
                case "Date":
                    type = alrinorDateDomainType.alrinorDateDomain;
                    break;
                case "Time":
                    type = alrinorDateDomainType.alrinorTimeDomain;
                    break;
                case "DateAndTime":
                    type = alrinorDateDomainType.alrinorDateTimeDomain;
                    break;
            }

            domain.Type = type;
            return domain;
        }

        /// <summary>
        /// Reads one Domain element of type List, with the reader on that element or its
        /// attributes, and leaves it on the closing Domain tag; a self-closing Domain or one
        /// without a Name adds nothing.
        /// </summary>
        private void ReadListDomain(System.Xml.XmlReader xmlReader)
        {
            bool bEmptyElement = xmlReader.IsEmptyElement;

            if (bEmptyElement || !xmlReader.MoveToAttribute("Name"))
            {
                return;
            }

            String strDomain = xmlReader.Value;

            // A Name seen again reuses the stored domain, so Items from both Domain elements are
            // appended to one list.
            if (!m_dicListDomain.ContainsKey(strDomain))
            {
                m_dicListDomain.Add(strDomain, new ListDomainClass());
            }

            IListDomain listDomain = m_dicListDomain[strDomain];

            // The outer loop walks the Domain's children; each child element (expected to be List)
            // is read by the inner loop until its List end tag, and each Item inside adds one
            // entry.
            while (!bEmptyElement && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        bool bEmptyList = xmlReader.IsEmptyElement;

                        while (!bEmptyList && xmlReader.Read())
                        {
                            switch (xmlReader.NodeType)
                            {
                                case System.Xml.XmlNodeType.Element:
                                    if (xmlReader.Name == "Item")
                                    {
                                        // Steps into the Item's content and uses that node's value
                                        // for both arguments of AddItem, so the item text is
                                        // expected directly inside Item.
                                        xmlReader.Read();
                                        listDomain.AddItem(xmlReader.Value, xmlReader.Value);
                                    }
                                    break;
                                case System.Xml.XmlNodeType.EndElement:
                                    // The flag doubles as the stop signal: a List end tag ends the
                                    // inner loop, while other end tags such as Item's keep it
                                    // running.
                                    bEmptyList = (xmlReader.Name == "List");
                                    break;
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // Reaching the Domain end tag stops the loop, leaving the reader on that
                        // tag for ReadDomains to continue from.
                        bEmptyElement = (xmlReader.Name == "Domain");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one Domain element of type Numeric, setting MinValue, MaxValue and Decimals from
        /// its child elements; unknown children are skipped, and empty ones leave that property
        /// untouched.
        /// </summary>
        private void ReadNumericDomain(System.Xml.XmlReader xmlReader)
        {
            bool bEmptyElement = xmlReader.IsEmptyElement;

            if (bEmptyElement || !xmlReader.MoveToAttribute("Name"))
            {
                return;
            }

            String strDomain = xmlReader.Value;

            // As with list domains, a repeated Name updates the same domain object, so a later
            // value overwrites an earlier one.
            if (!m_dicNumericDomain.ContainsKey(strDomain))
            {
                m_dicNumericDomain.Add(strDomain, new NumericDomainClass());
            }

            INumericDomain numDomain = m_dicNumericDomain[strDomain];

            while (!bEmptyElement && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (xmlReader.Name)
                        {
                            case "MinValue":
                                if (!xmlReader.IsEmptyElement)
                                {
                                    xmlReader.Read();
                                    // Parsed with the invariant culture, so "2.5" reads as 2.5 on
                                    // any device locale, while a comma decimal would fail and end
                                    // the import.
                                    numDomain.MinValue = Convert.ToDouble(xmlReader.Value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            case "MaxValue":
                                if (!xmlReader.IsEmptyElement)
                                {
                                    xmlReader.Read();
                                    numDomain.MaxValue = Convert.ToDouble(xmlReader.Value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            case "Decimals":
                                if (!xmlReader.IsEmptyElement)
                                {
                                    xmlReader.Read();
                                    // Unlike the limits, the decimal count is parsed with the
                                    // current culture.
                                    numDomain.NumberOfDecimals = Convert.ToInt32(xmlReader.Value);
                                }
                                break;
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        bEmptyElement = (xmlReader.Name == "Domain");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a Domains element, sending each non-empty Domain with a Type of List or Numeric to
        /// its reader; Domain elements of other types are walked past and ignored.
        /// </summary>
        private void ReadDomains(System.Xml.XmlReader xmlReader)
        {
            // Both dictionaries are recreated, so domains from an earlier Domains element are no
            // longer visible to fields read after this one.
            m_dicListDomain = new Dictionary<string, IListDomain>();
            m_dicNumericDomain = new Dictionary<string, INumericDomain>();

            bool bEmptyDomains = xmlReader.IsEmptyElement;

            while (!bEmptyDomains && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if ((xmlReader.Name == "Domain") && (!xmlReader.IsEmptyElement) && xmlReader.MoveToAttribute("Type"))
                        {
                            switch (xmlReader.Value)
                            {
                                case "List":
                                    ReadListDomain(xmlReader);
                                    break;
                                case "Numeric":
                                    ReadNumericDomain(xmlReader);
                                    break;
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // Stops on the Domains end tag, leaving the reader there for ReadSchema.
                        bEmptyDomains = (xmlReader.Name == "Domains");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a Fields element and adds one field per Field child to flds, which is only added
        /// to and never reassigned. Any missing or unsupported attribute throws, which aborts the
        /// whole import.
        /// </summary>
        private void ReadFields(System.Xml.XmlReader xmlReader, ref IFields flds)
        {
            bool bEmptyFields = xmlReader.IsEmptyElement;

            while (!bEmptyFields && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (xmlReader.Name == "Field")
                        {
                            // AutoType is read first because a Field of Type Auto cannot be built
                            // without it.
                            string strAutoValue = string.Empty;

                            if (xmlReader.MoveToAttribute("AutoType"))
                            {
                                strAutoValue = xmlReader.Value;
                            }

                            IField2 fld = null;
                            if (!xmlReader.MoveToAttribute("Type"))
                            {
                                throw new Exception("Field Type missing.");
                            }
                            string strType = xmlReader.Value;

                            // Non-auto types get a plain field here; the Type is only checked in
                            // the switch further down, so an unknown Type still builds a field
                            // before throwing "Field Type not supported".
                            if (strType != "Auto")
                            {
                                fld = new FieldClass();
                            }
                            else
                            {
                                if (strAutoValue == string.Empty)
                                {
                                    throw new Exception("Auto field type missing.");
                                }

                                // Chooses the auto field class; Perimeter uses the same class as
                                // Length, and both date kinds share one class that is told apart
                                // later by its EventType.
                                switch (strAutoValue)
                                {
                                    case "Area":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoShapeAreaFieldClass();
                                        break;
                                    case "Length":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoShapeLengthFieldClass();
                                        break;
                                    case "Offset":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoOffsetFieldClass();
                                        break;
                                    case "Accuracy":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoAccuracyFieldClass();
                                        break;
                                    case "Perimeter":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoShapeLengthFieldClass();
                                        break;
                                    case "Auto Number":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoNumberFieldClass();
                                        break;
                                    case "Creation Date":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoDateFieldClass();
                                        break;
                                    case "Modification Date":
                                        fld = (global::ALRINOR.Zeno.GeoDatabase.IField2)new AutoDateFieldClass();
                                        break;
                                    default:
                                        throw new Exception("Auto field type not supported.");
                                }
                            }
                            if (!xmlReader.MoveToAttribute("SystemName"))
                            {
                                throw new Exception("Field SystemName missing.");
                            }

                            // SystemName becomes the stored field name and Name the display alias.
                            fld.Name = xmlReader.Value;

                            if (!xmlReader.MoveToAttribute("Name"))
                            {
                                throw new Exception("Field Name missing.");
                            }

                            fld.AliasName = xmlReader.Value;

                            string strKindValue = string.Empty;
                            if (xmlReader.MoveToAttribute("Kind"))
                            {
                                strKindValue = xmlReader.Value;
                            }

                            string strDomainValue = string.Empty;
                            if (xmlReader.MoveToAttribute("Domain"))
                            {
                                strDomainValue = xmlReader.Value;
                            }

                            string strDefaultValue = string.Empty;
                            if (xmlReader.MoveToAttribute("Default"))
                            {
                                strDefaultValue = xmlReader.Value;
                            }

                            IListDomain listDomain;
                            INumericDomain rangeDomain;
                            IContentDomain contDomain;

                            // Second pass on Type sets the stored field type, domain and default;
                            // Text, List, Photo and Date are all stored as strings.
                            switch (strType)
                            {
                                case "Text":
                                    fld.Type = alrinorFieldType.alrinorFieldTypeString;
                                    // Text fields always get a default value, the empty string
                                    // when no Default attribute is given.
                                    fld.DefaultValue = strDefaultValue;
                                    break;

                                case "Number":
                                    fld.Type = alrinorFieldType.alrinorFieldTypeDouble;

                                    // A Number field's Domain must name a numeric domain read
                                    // earlier in this Domains section; an unknown name throws
                                    // instead of falling back to no domain.
                                    if (strDomainValue != string.Empty)
                                    {
                                        if (!m_dicNumericDomain.TryGetValue(strDomainValue, out rangeDomain))
                                        {
                                            throw new Exception("Range domain not found.");
                                        }

                                        fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)rangeDomain;
                                    }

                                    if (strDefaultValue != string.Empty)
                                    {
                                        // Number defaults use the invariant culture, so "10.5"
                                        // means ten and a half on any device.
                                        fld.DefaultValue = Convert.ToDouble(strDefaultValue, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    break;
                                case "Photo":
                                    fld.Type = alrinorFieldType.alrinorFieldTypeString;
                                    contDomain = new ContentDomainClass();
                                    contDomain.Type = alrinorContentDomainType.alrinorContentTypeImage;
                                    fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)contDomain;
                                    break;
                                case "Date":
                                    // Dates are kept as text, 32 characters long, with the Kind
                                    // attribute choosing date, time or date-and-time.
                                    fld.Length = 32;
                                    fld.Type = alrinorFieldType.alrinorFieldTypeString;
                                    fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)CreateDateTimeDomain(strKindValue);
                                    break;
                                case "List":
                                    fld.Type = alrinorFieldType.alrinorFieldTypeString;
                                    // A List field must name a list domain, and that domain must
                                    // already be in m_dicListDomain.
                                    if (strDomainValue == string.Empty)
                                    {
                                        throw new Exception("List field does not contain any doamin values.");
                                    }

                                    if (!m_dicListDomain.TryGetValue(strDomainValue, out listDomain))
                                    {
                                        throw new Exception("List domain not found.");
                                    }

                                    // The Kind is written onto the shared domain object, so when
                                    // two fields use one list domain with different Kinds, the
                                    // field read last sets the type for both.
                                    if (strKindValue == "MultiSelect")
                                    {
                                        listDomain.Type = alrinorListDomainType.alrinorListDomainMultiSelect;
                                    }
                                    else
                                    {
                                        listDomain.Type = alrinorListDomainType.alrinorListDomainSingleSelect;
                                    }

                                    fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)listDomain;

                                    if (strDefaultValue != string.Empty)
                                    {
                                        fld.DefaultValue = strDefaultValue;
                                    }

                                    break;
                                case "Auto":
                                    // Configures the auto field created above; the cases match the
                                    // first switch, and area, length and perimeter need no extra
                                    // setup.
                                    switch (strAutoValue)
                                    {
                                        case "Area":
                                        case "Length":
                                        case "Perimeter":
                                            break;
                                        case "Offset":
                                            IAutoOffsetField offsetFld = (IAutoOffsetField)fld;
                                            // An offset field with a missing or unknown Kind
                                            // measures along Y, the same as "North/South".
                                            alrinorAutoOffsetFieldType lafieldType = alrinorAutoOffsetFieldType.alrinorAutoOffsetY;
                                            switch (strKindValue)
                                            {
                                                case "Height":
                                                    lafieldType = alrinorAutoOffsetFieldType.alrinorAutoOffsetZ;
                                                    break;
                                                case "East/West":
                                                    lafieldType = alrinorAutoOffsetFieldType.alrinorAutoOffsetX;
                                                    break;
                                                case "North/South":
                                                    lafieldType = alrinorAutoOffsetFieldType.alrinorAutoOffsetY;
                                                    break;
                                            }

                                            offsetFld.OffsetType = lafieldType;
                                            break;
                                        case "Accuracy":
                                            IAutoAccuracyField accFld = (IAutoAccuracyField)fld;
                                            // An accuracy field with a missing or unknown Kind is
                                            // 2D; "Height Accuracy" maps to the 1D type.
                                            alrinorAutoAccuracyFieldType accFieldType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D;
                                            switch (strKindValue)
                                            {
                                                case "2D Accuracy":
                                                    accFieldType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D;
                                                    break;
                                                case "3D Accuracy":
                                                    accFieldType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType3D;
                                                    break;
                                                case "Height Accuracy":
                                                    accFieldType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D;
                                                    break;
                                            }

                                            accFld.AccuracyType = accFieldType;
                                            break;
                                        case "Auto Number":
                                            // Auto numbers get their own numeric domain with zero
                                            // decimals, so they are whole numbers.
                                            INumericDomain numDomain = new NumericDomainClass();
                                            numDomain.NumberOfDecimals = 0;
                                            fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)numDomain;
                                            break;
                                        case "Creation Date":
                                            IAutoDateField dateFld2 = (IAutoDateField)fld;
                                            // The Creation Date and Modification Date branches
                                            // differ only in the event that stamps the value:
                                            // object creation here, object change below.
                                            dateFld2.EventType = alrinorObjectModificationEvent.alrinorOnObjectCreated;
                                            fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)CreateDateTimeDomain(strKindValue);
                                            break;
                                        case "Modification Date":
                                            IAutoDateField dateFld = (IAutoDateField)fld;
                                            dateFld.EventType = alrinorObjectModificationEvent.alrinorOnObjectChanged;
                                            fld.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)CreateDateTimeDomain(strKindValue);
                                            break;
                                        default:
                                            throw new Exception("Auto field type not supported.");
                                    }
                                    break;
                                default:
                                    throw new Exception("Field Type not supported.");
                            }

                            bool bIsRequired = false;

                            // Required is true only when the attribute equals "Yes" in any letter
                            // case; a missing, empty or other value, such as "true", leaves it
                            // false.
                            if (xmlReader.MoveToAttribute("Required"))
                            {
                                bIsRequired = (string.IsNullOrEmpty(xmlReader.Value) ? false : xmlReader.Value.Equals("Yes", StringComparison.InvariantCultureIgnoreCase));
                            }

                            fld.Required = bIsRequired;

                            bool bIsHeritable = false;

                            // Heritable follows the same rule: only a case-insensitive "Yes" turns
                            // it on.
                            if (xmlReader.MoveToAttribute("Heritable"))
                            {
                                bIsHeritable = (string.IsNullOrEmpty(xmlReader.Value) ? false : xmlReader.Value.Equals("Yes", StringComparison.InvariantCultureIgnoreCase));
                            }

                            fld.Heritable = bIsHeritable;

                            flds.AddField(fld);
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // The Fields end tag ends the loop; Field elements are empty, so no other
                        // end tag needs handling here.
                        bEmptyFields = (xmlReader.Name == "Fields");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a Dataset element, registers it by Name and adds its fields; self-closing datasets
        /// or ones without a Name are skipped.
        /// </summary>
        private void ReadDataset(System.Xml.XmlReader xmlReader)
        {
            bool bEmptyDataset = xmlReader.IsEmptyElement;

            if (bEmptyDataset || !xmlReader.MoveToAttribute("Name"))
            {
                return;
            }

            Dataset dataset;

            string strDataset = xmlReader.Value;

            // The first Dataset with a given Name fixes its SystemName and geometry type; a later
            // one with the same Name skips those attributes and only appends more fields.
            if (m_dicDatasets.ContainsKey(strDataset))
            {
                dataset = m_dicDatasets[strDataset];
            }
            else
            {
                if (!xmlReader.MoveToAttribute("SystemName"))
                {
                    throw new Exception("Dataset Name missing¨.");
                }

                // Dataset is a struct, so this local is a copy; only the flds reference is shared
                // with the dictionary entry.
                dataset.strSystemName = xmlReader.Value;

                if (!xmlReader.MoveToAttribute("Type"))
                {
                    throw new Exception("Dataset Type missing.");
                }

                switch (xmlReader.Value)
                {
                    case "Point":
                        dataset.eShapeType = alrinorGeometryType.alrinorGeometryPoint;
                        break;
                    case "Polyline":
                        dataset.eShapeType = alrinorGeometryType.alrinorGeometryPolyline;
                        break;
                    case "Polygon":
                        dataset.eShapeType = alrinorGeometryType.alrinorGeometryPolygon;
                        break;
                    default:
                        throw new Exception("Dataset Geometry Type not supported.");
                }

                // The fields collection is stored before fields are read; because ReadFields adds
                // to this same object, the stored entry sees those fields.
                dataset.flds = new FieldsClass();
                m_dicDatasets.Add(strDataset, dataset);
            }

            while (!bEmptyDataset && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (xmlReader.Name == "Fields")
                        {
                            // Passes the struct's field by reference, but ReadFields only adds to
                            // the collection, so the stored entry and this copy stay in step.
                            ReadFields(xmlReader, ref dataset.flds);
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        bEmptyDataset = (xmlReader.Name == "Dataset");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one Layer element, builds a symbol from its Symbol child and, if there is one,
        /// creates a feature class for the layer's dataset and registers the layer.
        /// </summary>
        private void ReadLayer(System.Xml.XmlReader xmlReader)
        {
            if (!xmlReader.MoveToAttribute("Name"))
            {
                throw new Exception("Layer name not defined.");
            }

            String strLayerName = xmlReader.Value;

            if (!xmlReader.MoveToAttribute("Dataset"))
            {
                throw new Exception("No dataset defined for layer.");
            }

            Dataset dataset;
            string strDataset = xmlReader.Value;

            // The dataset must come from a Schema read earlier in the file; a Layer naming an
            // unknown dataset aborts the import.
            if (!m_dicDatasets.TryGetValue(strDataset, out dataset))
            {
                throw new Exception("Dataset for layer not found.");
            }

            ISymbol symbol = null;

            // Returns from the attribute to the Layer element so IsEmptyElement reports whether
            // Layer has children.
            xmlReader.MoveToElement();
            bool bEmptyLayer = xmlReader.IsEmptyElement;

            while (!bEmptyLayer && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (xmlReader.Name == "Symbol")
                        {
                            if (!xmlReader.MoveToAttribute("Color"))
                            {
                                throw new Exception("Symbol color not defined.");
                            }

                            string strColorValue = xmlReader.Value;

                            // Accepts "0x" followed by 6 to 8 hex digits. For example, "0xFF0000"
                            // (length 8) parses to 0x00FF0000 and gets alpha 0xFF, giving opaque
                            // red, while "0x80FF0000" keeps the given alpha 0x80.
                            if ((strColorValue.Length < 8) || ((strColorValue.Length > 10)) || (strColorValue.StartsWith("0x") == false))
                            {
                                throw new Exception("Invalid symbol color format.");
                            }

                            IRgbColor color = new RgbColorClass();
                            uint RGBALPHA = uint.Parse(strColorValue.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);

                            if (strColorValue.Length == 8) //we need to add the 0xFF for the Alpha component
                            {
                                RGBALPHA |= 0xFF000000u;
                            }

                            // The uint value is cast to int so the bit pattern lands in ARGB as a
                            // signed value.
                            color.ARGB = (int)RGBALPHA;
                            int iSize = 0;

                            // Size is optional and defaults to 0; it is the point size or the line
                            // width, and polygons ignore it. It is parsed with the current
                            // culture.
                            if (xmlReader.MoveToAttribute("Size"))
                            {
                                iSize = int.Parse(xmlReader.Value);
                            }

                            // The symbol class follows the dataset's geometry type; a later Symbol
                            // element in the same Layer replaces an earlier one.
                            switch (dataset.eShapeType)
                            {
                                case alrinorGeometryType.alrinorGeometryPoint:
                                    symbol = (global::ALRINOR.Zeno.Map.ISymbol)new SimplePointSymbolClass()
                                    {
                                        Color = color,
                                        Size = iSize
                                    };
                                    break;
                                case alrinorGeometryType.alrinorGeometryPolyline:
                                    symbol = (global::ALRINOR.Zeno.Map.ISymbol)new SimpleLineSymbolClass();
                                    ((ISimpleLineSymbol)symbol).Color = color;
                                    ((ISimpleLineSymbol)symbol).Width = iSize;
                                    break;

                                case alrinorGeometryType.alrinorGeometryPolygon:
                                    symbol = (global::ALRINOR.Zeno.Map.ISymbol)new SimpleFillSymbolClass();
                                    ((ISimpleFillSymbol)symbol).Color = color;
                                    break;
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        bEmptyLayer = (xmlReader.Name == "Layer");
                        break;
                }
            }

            // Only layers with a Symbol get a feature class; a Layer without one is skipped
            // without any error.
            if (symbol != null)
            {
                IGeometryDefinition geomDef = new GeometryDefinitionClass();
                // Every created feature class stores Z values, whatever the source geometry.
                geomDef.HasZ = true;
                geomDef.GeometryType = dataset.eShapeType;
                geomDef.SpatialReference = SpatialReference;

                var wkspVal = (IWorkspaceValidator)m_wksp;
                // A SystemName the workspace rejects as a table name is replaced by one generated
                // from the layer name.
                if (!wkspVal.IsTableNameValid(dataset.strSystemName))
                {
                    dataset.strSystemName = wkspVal.GenerateTableName(strLayerName);
                }

                int i = 0;
                string strTempName = dataset.strSystemName;
                string strPath = ((ZenoMobileApp)ZenoApp.GetInstance()).Project.GetPath(ProjectPathType.Root);
                // Any file in the project root whose name starts with the system name forces a
                // numbered suffix. For example, with "roads.shp" present, "roads" becomes
                // "roads.1", then "roads.2" if that is also taken. The layer name is then set to
                // the suffixed name as well.
                while (Directory.GetFiles(strPath, dataset.strSystemName + "*").Any())
                {
                    dataset.strSystemName = string.Format("{0}.{1}", strTempName, (++i));
                    strLayerName = dataset.strSystemName;
                }

                // Creates the shapefile on disk at this point, so later failures leave files
                // behind unless CleanUp deletes them.
                IFeatureClass fc = m_wksp.CreateFeatureClass(dataset.strSystemName, geomDef, dataset.flds);
                ILayer layer = (global::ALRINOR.Zeno.Map.ILayer)new ShapefileLayerClass();
                IFeatureLayer featureLayer = (IFeatureLayer)layer;
                layer.Name = strLayerName;
                featureLayer.Symbol = symbol;
                featureLayer.FeatureClass = fc;

                // A duplicate layer name throws here, which aborts the import and deletes
                // everything created so far.
                m_dicLayers.Add(strLayerName, featureLayer);
            }
        }

        /// <summary>
        /// Reads a Layers element, handing each Layer child to ReadLayer, and stops on the Layers
        /// end tag.
        /// </summary>
        private void ReadLayers(System.Xml.XmlReader xmlReader)
        {
            bool bEmptyLayers = xmlReader.IsEmptyElement;

            while (!bEmptyLayers && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (xmlReader.Name == "Layer")
                        {
                            ReadLayer(xmlReader);
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        bEmptyLayers = (xmlReader.Name == "Layers");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a Schema element, dispatching Domains and Dataset children; other children are
        /// walked past. Datasets are reset, so a second Schema discards the datasets of the first.
        /// </summary>
        private void ReadSchema(System.Xml.XmlReader xmlReader)
        {
            m_dicDatasets = new Dictionary<string, Dataset>();

            bool bEmptySchema = xmlReader.IsEmptyElement;

            while (!bEmptySchema && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (xmlReader.Name)
                        {
                            case "Domains":
                                ReadDomains(xmlReader);
                                break;
                            case "Dataset":
                                ReadDataset(xmlReader);
                                break;
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        bEmptySchema = (xmlReader.Name == "Schema");
                        break;
                }
            }
        }

        #region ZDM Elements

        /// <summary>
        /// Holds a dataset definition between ReadDataset and ReadLayer; as a value type, each copy
        /// shares only the flds collection.
        /// </summary>
        private struct Dataset
        {
            public String strSystemName;
            public alrinorGeometryType eShapeType;
            public IFields flds;
        }

        #endregion

        #region ILayerFileImportController

        /// <summary>
        /// Parses the whole file and returns the layers created. On any error, including
        /// cancellation, it deletes what was created and returns an empty list instead of throwing.
        /// </summary>
        public override List<ILayer> LoadLayers(string file, IProgressTransaction progressToken)
        {
            // Only the dictionary is cleared; layers from an earlier call are not deleted, as they
            // now belong to that call's caller.
            m_dicLayers.Clear();

            progressToken.Title = Strings.ImportingLayers;
            progressToken.Report(0);

            try
            {
                // create reader
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ConformanceLevel = ConformanceLevel.Document;

                // get reader of Zeno Data model till end of file
                using (XmlReader xmlReader = XmlReader.Create(file, settings))
                {
                    // Before the first Read the reader is on no node, so this starts false; it
                    // then serves as the stop flag, set by the Datasets end tag.
                    bool bEmptyElement = xmlReader.IsEmptyElement;

                    while (!bEmptyElement && xmlReader.Read())
                    {
                        // Cancellation is checked only in the outer loop, while scanning for
                        // Datasets; once inside Datasets, the whole element is read without
                        // further checks.
                        progressToken.ThrowIfCancellationRequested();

                        // Only a non-empty Datasets element is processed; after its end tag both
                        // loops stop, so anything after it in the file is never read.
                        if ((xmlReader.NodeType == System.Xml.XmlNodeType.Element) && (xmlReader.Name == "Datasets")
                                && (!xmlReader.IsEmptyElement))
                        {
                            while (!bEmptyElement && xmlReader.Read())
                            {
                                switch (xmlReader.NodeType)
                                {
                                    case System.Xml.XmlNodeType.Element:
                                        switch (xmlReader.Name)
                                        {
                                            case "Schema":
                                                ReadSchema(xmlReader);
                                                break;
                                            case "Layers":
                                                ReadLayers(xmlReader);
                                                break;
                                        }
                                        break;
                                    case System.Xml.XmlNodeType.EndElement:
                                        // Ends both loops, so at most one Datasets element is
                                        // imported.
                                        bEmptyElement = (xmlReader.Name == "Datasets");
                                        break;
                                }
                            }
                        }
                    }
                }

                // Progress goes straight from 0 to 100 with no steps in between.
                progressToken.Report(100.0f);
            }
            catch (Exception exc)
            {
                // Cancellation is not logged as a failure, but it still runs CleanUp, so a
                // cancelled import leaves no shapefiles.
                if (exc is TransactionCanceledException == false)
                {
                    log.Debug("Failed to load layer", exc);
                }

                // delete the already created data.... dumb case, we cannot really cancel the data creation....
                CleanUp();
            }

            // return the converted layer
            return m_dicLayers.Select(item => (ILayer)item.Value).ToList();
        }

        /// <summary>
        /// Spatial reference for the created feature classes; it must be set before LoadLayers.
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get { return m_spatialRef; }
            set { m_spatialRef = value; }
        }

        /// <summary>
        /// No datum transformation is supported; the getter always returns null, and the setter
        /// discards the value.
        /// </summary>
        public IDatumTransformation Transformation
        {
            get { return null; }
            set { }
        }

        #endregion
    }
}
