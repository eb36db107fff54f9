/*
 * Imports a delimited text file of coordinates into a new shapefile in the project root and
 * returns it as a single map layer. LoadLayers builds an AsciiFeatureTypeIdentifier, whose
 * constructor detects the text encoding and column separator, reads the header line and chooses
 * point, polyline or polygon geometry from the header columns and the first data rows.
 * GenerateFeatureLayer then picks a file name not yet used in the project root, and
 * CreateFeatureClass streams the remaining rows, grouping consecutive rows that share an FID into
 * one polyline or polygon and saving each feature through the outer controller's SaveFeature. The
 * shared StreamReader must sit just after the header when CreateFeatureClass starts, which each
 * type check that reads ahead restores through ResetStream.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AsciiImportController : ShapeFileImportBase
    {
        /// <summary>
        /// Project whose root folder GetTableName scans for existing files when choosing a new
        /// shapefile name.
        /// </summary>
        protected readonly Framework.IProject m_activeProject;
        /// <summary>
        /// Shapefile workspace opened on the project root; every feature class this import creates
        /// is written there.
        /// </summary>
        protected readonly GeoDatabase.IFeatureWorkspace m_workSpace;

        /// <summary>
        /// The progress transaction token.
        /// </summary>
        public AsciiImportController(Framework.IProgressTransaction transactionToken = null)
        {
            m_activeProject = ((ZenoMobileApp)Framework.ZenoApp.GetInstance()).Project;
            var project = ((Framework.IZenoMobileApplication)Framework.ZenoApp.GetInstance()).Project;
            var factory = new DataSources.ShapefileWorkspaceFactoryClass();
            // The workspace and the name check in GetTableName both use the project's Root path,
            // so a name found free there is free in the workspace folder too.
            m_workSpace = (GeoDatabase.IFeatureWorkspace)((GeoDatabase.IWorkspaceFactory)factory).OpenWorkspace(project.GetPath(Framework.ProjectPathType.Root), null);
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        public GeoDatabase.IFeatureWorkspace Workspace
        {
            get
            {
                return m_workSpace;
            }
        }

        /// <summary>
        /// Loads the layers from the specified shapefiles.
        /// </summary>
        /// <param name="file"></param> 
        /// <param name="progressToken">The progress token.</param>
        public override List<Map.ILayer> LoadLayers(string file, Framework.IProgressTransaction progressToken)
        {
            // A null token is replaced so the identifier can call cancellation checks and progress
            // reports on it without null tests.
            progressToken = progressToken ?? new Framework.ProgressCancellationToken();
            var shapefileLayers = new List<Map.ILayer>();
            try
            {
                // The constructor already reads the header and decides the geometry type; it
                // throws if the encoding cannot be detected or the header fits no geometry type.
                var asciiImportHelper = new AsciiFeatureTypeIdentifier(file, progressToken, this);
                var layer = asciiImportHelper.GenerateFeatureLayer();
                shapefileLayers.Add(cast<Map.ILayer>.obj(layer));
                return shapefileLayers;
            }
            catch (Framework.TransactionCanceledException)
            {
                // A user cancel is turned into an empty list rather than an exception, so callers
                // see it as nothing imported.
                log.Debug("operation cancled by user");
                shapefileLayers.Clear();
                return shapefileLayers;
            }
            catch (Exception ex)
            {
                // Any other failure is logged and passed on to the caller.
                log.Debug(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Saves the shapefile feature.
        /// 
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <param name="geometry">The geometry.</param>
        /// <param name="attributes">The attributes.</param>
        private void SaveFeature(GeoDatabase.IFeatureClass featureClass, Geometry.IGeometry geometry, string[] attributes)
        {
            var feature = featureClass.CreateFeature();
            feature.Shape = geometry;
            // The spatial reference comes from the base class and is applied after the shape is
            // assigned, so the saved feature carries it.
            feature.Shape.SpatialReference = SpatialReference;
            // Attributes are matched to fields by index, so the array must hold at least NumFields
            // entries; CreateFeatureClass builds it with one entry per AttributeFieldMap, and
            // there is one map entry per field.
            for (int index = 0; index < ((GeoDatabase.ITable)featureClass).Fields.NumFields; index++)
            {
                feature.SetValue(index, attributes[index]);
            }

            feature.Save();
        }

        /// <summary>
        /// value representation of the innerclass field
        /// </summary>
        private class AttributeFieldMap
        {
            /// <summary>
            /// holdes the position of the destination field
            /// </summary>
            public int FieldPosition { get; set; }

            /// <summary>
            /// holdes the position of the column
            /// </summary>
            public int ColumnPosition { get; set; }
            /// <summary>
            /// holdes the name of the column
            /// </summary>
            public string AttributeName { get; set; }

            public AttributeFieldMap() { }
        }

        /// <summary>
        /// Class to identify Ascii file type Point, Line and Polygon.
        /// </summary>
        private class AsciiFeatureTypeIdentifier
        {
            /// <summary>
            /// Lookahead that matches only where an even number of double quotes remains up to the
            /// end of the line, so a separator inside a quoted value does not split it: with ","
            /// prepended, a,"b,c",d splits into a, "b,c" and d.
            /// </summary>
            private const string regexPattern = @"(?=(?:[^\""]*\""[^\""]*\"")*[^\""]*$)";
            /// <summary>
            /// Reserved column names, matched case-insensitively; they carry coordinates and
            /// grouping and are never turned into attribute fields.
            /// </summary>
            public const string XColumn = "X";
            public const string YColumn = "Y";
            public const string ZColumn = "Z";
            public const string FIDColumn = "FID";
            public const string VIDColumn = "VID";

            /// <summary>
            /// Holds the character used to seperate two columns.
            /// </summary>
            public char Seperator { get; set; }

            /// <summary>
            /// Holds the file stream for reading the file contents.
            /// </summary>
            public StreamReader ReadStream { get; set; }

            /// <summary>
            /// Holds the total number of Bytes of file.
            /// </summary>
            public Int64 TotalBytes { get; private set; }

            /// <summary>
            /// Holds the instance of the class for saving the features.
            /// </summary>
            public ShapeFileImportBase ImportInstance { get; set; }

            /// <summary>
            /// Holds the file path.
            /// </summary>
            public string FilePath { get; set; }

            /// <summary>
            /// Holds the first line of file, the header comprising the column name.
            /// </summary>
            public string HeaderLine { get; set; }

            /// <summary>
            /// Holds the Transcation to cancel the importing of files.
            /// </summary>
            public Framework.IProgressTransaction ProgressToken { get; set; }

            /// <summary>
            /// Holds the geometry type of the feature.
            /// </summary>
            public Geometry.alrinorGeometryType FeatureGeometryType { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ALRINOR.Zeno.ZenoMobile.AsciiImportController+AsciiFeatureTypeIdentifier"/> class.
            /// </summary>
            /// <param name="filePath">File path.</param>
            /// <param name="progressToken">Progress token.</param>
            /// <param name="importInstance">Import instance.</param>
            public AsciiFeatureTypeIdentifier(string filePath, Framework.IProgressTransaction progressToken, ShapeFileImportBase importInstance)
            {
                try
                {
                    ImportInstance = importInstance;
                    FilePath = filePath;
                    ProgressToken = progressToken;
                    // File length in bytes, used as the denominator of the progress percentage in
                    // CreateFeatureClass.
                    TotalBytes = new FileInfo(FilePath).Length;
                    var fs = File.OpenRead(filePath);

                    // Detect the encoding
                    CharsetDetector.CharsetDetector charsetDetector = new CharsetDetector.CharsetDetector();

                    // The detector consumes the whole stream, which is why the position is set
                    // back to 0 before reading text.
                    charsetDetector.Feed(fs);
                    charsetDetector.DataEnd();

                    if (charsetDetector.Charset != null)
                    {
                        log.Debug(string.Format("Charset: {0}, confidence: {1}",
                             charsetDetector.Charset, charsetDetector.Confidence));

                        fs.Position = 0;
                        ReadStream = new StreamReader(fs, System.Text.Encoding.GetEncoding(charsetDetector.Charset), true);
                        // Only the first row, the header, is scanned to pick the separator.
                        Seperator = CsvSeparatorDetector.Detect(ReadStream, 1, new[] { ';', '\t', ',', ' ' });
                        // Separator detection consumed characters; both the stream position and
                        // the reader's buffer are reset so ReadLine starts at the first byte
                        // again.
                        fs.Position = 0;
                        ReadStream.DiscardBufferedData();
                        // To identify the file geometry type, reading first line.
                        HeaderLine = ReadStream.ReadLine()?.TrimStart('\uFEFF');

                        IdentifyImportFeatureType();
                    }
                    else
                    {
                        log.Debug("Detection failed.");
                        // Reached only when the detector reports no charset.
                        throw new Exception($"{Strings.ErrorImportingLayerMessage} Unknown Character Encoding: {new FileInfo(filePath).Name}");
                    }
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message, ex);
                    throw ex;
                }
            }

            /// <summary>
            /// Identifies the geometry type of the imported file. it could be Line, Polygon Or Point.
            /// </summary>
            private void IdentifyImportFeatureType()
            {
                // Polygon is tested before line because both need FID, VID, X and Y columns; point
                // needs only X and Y, so it is the last choice.
                if (IsSupportedByPolygonType(HeaderLine, Seperator, ReadStream))
                {
                    FeatureGeometryType = Geometry.alrinorGeometryType.alrinorGeometryPolygon;
                }
                else if (IsSupportedByLineType(HeaderLine, Seperator, ReadStream))
                {
                    FeatureGeometryType = Geometry.alrinorGeometryType.alrinorGeometryPolyline;
                }
                else if (IsSupportedByPointType(HeaderLine, Seperator))
                {
                    FeatureGeometryType = Geometry.alrinorGeometryType.alrinorGeometryPoint;
                }
                else
                {
                    throw new Exception(Strings.ErrorImportingLayerMessage + " " + new FileInfo(FilePath).Name);
                }
            }

            /// <summary>
            /// Generates the feature layer from the imported shapefile.
            /// </summary>
            /// <returns></returns>
            public Map.IFeatureLayer GenerateFeatureLayer()
            {
                GeoDatabase.IFeatureClass featureClass = null;
                var featureClassName = this.GetTableName();
                // Reads every data row and writes the shapefile before the layer object is built.
                featureClass = this.CreateFeatureClass(featureClassName);

                var featureLayer = new Map.ShapefileLayerClass();
                ((Map.IFeatureLayer)featureLayer).FeatureClass = featureClass;
                ((Map.ILayer)featureLayer).Name = featureClassName;
                return (global::ALRINOR.Zeno.Map.IFeatureLayer)featureLayer;
            }

            private string GetTableName()
            {
                // Starts from the workspace's table name for the file name without extension.
                string featureClassName = ((GeoDatabase.IWorkspaceValidator)(ImportInstance as AsciiImportController).m_workSpace).GenerateTableName(Path.GetFileNameWithoutExtension(FilePath));
                string cloneDataName = featureClassName;
                int i = 1;
                string path = (ImportInstance as AsciiImportController).m_activeProject.GetPath(Framework.ProjectPathType.Root);
                // Any file in the root whose name starts with the candidate counts as taken, so
                // with roads.shp present the name becomes roads1, then roads2 if roads1 files also
                // exist.
                while (Directory.GetFiles(path, cloneDataName + "*").Any())
                {
                    cloneDataName = featureClassName + (i++);
                }

                return cloneDataName;
            }

            /// <summary>
            /// Checks the fields and prepare attributes map.
            /// </summary>
            /// <returns>The fields and prepare attributes map.</returns>
            /// <param name="fields">Fields.</param>
            /// <param name="featureData">Feature data.</param>
            private List<AttributeFieldMap> CheckFieldsAndPrepareAttributesMap(GeoDatabase.IFields fields, string[] featureData)
            {
                var attributesMap = new List<AttributeFieldMap>();
                // No attribute columns remain after removing the reserved ones.
                if (fields.NumFields == 0)
                {
                    // The base class adds a default field, and the single map entry named Picture
                    // lets CreateFeatureClass recognise this case and store an empty value.
                    ImportInstance.AddDefaultField(fields);

                    attributesMap.Add(new AttributeFieldMap { FieldPosition = 0, AttributeName = Strings.Picture, ColumnPosition = 0 });
                }
                else
                {
                    for (int index = 0; index < fields.NumFields; index++)
                    {
                        var field = fields.GetField(index);
                        attributesMap.Add(new AttributeFieldMap
                        {
                            FieldPosition = index,
                            AttributeName = field.AliasName,
                            ColumnPosition = Array.IndexOf(featureData, featureData.Where(a => string.Equals(a, field.AliasName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault())
                        });
                    }
                }

                return attributesMap;
            }


            /// <summary>
            /// Leaves the reader just after the header line, where CreateFeatureClass expects to
            /// start reading data rows.
            /// </summary>
            private static void ResetStream(StreamReader streamReader)
            {
                // Back to seek position 0
                streamReader.BaseStream.Position = 0;
                // You should also clear any buffered data that may already have been read from the underlying stream.
                // Obviously if you don't use the StreamReader after you reach the end of the file and need to seek back
                // to the beginning, then you don't need to worry about this command:
                streamReader.DiscardBufferedData();

                streamReader.ReadLine();
            }

            /// <summary>
            /// Creates the feature class.
            /// </summary>
            /// <returns>The feature class.</returns>
            /// <param name="tableName">Table name.</param>
            private GeoDatabase.IFeatureClass CreateFeatureClass(string tableName)
            {
                // An empty previousFid means no polyline or polygon has been started yet.
                string line, previousFid = "";
                Geometry.IGeometry geometry = null;
                string[] headerData = null;
                string[] dataValues = null;
                string[] attributeValues = null;
                string[] previousAttributeValues = null;
                GeoDatabase.IFeatureClass asciiFeatureClass = null;
                Geometry.IPointCollection geometryCollection = null;
                ProgressToken.ThrowIfCancellationRequested();

                // Strips one leading and one trailing quote and collapses doubled quotes, e.g.
                // "say ""hi""" becomes say "hi".
                Func<string, string> TrimQuotationMarks = (text) =>
                {
                    if (!String.IsNullOrEmpty(text))
                    {
                        if (text.StartsWith("\"")) text = text.Remove(0, 1);
                        if (text.EndsWith("\"")) text = text.Remove(text.Length - 1, 1);

                        // if the value contains double quotes ("a""b")
                        text = Regex.Replace(text, "\"\"", "\"");
                    }
                    return text;
                };

                // Header split with the same quote-aware pattern as the data rows, so column
                // indexes line up.
                headerData = Regex.Split(HeaderLine, Seperator + regexPattern);
                headerData = headerData.Select(s => TrimQuotationMarks(s)).ToArray();


                var geometryDef = new GeoDatabase.GeometryDefinitionClass();
                geometryDef.GeometryType = FeatureGeometryType;
                geometryDef.SpatialReference = ImportInstance.SpatialReference;
                // Attribute fields are created from every non-blank header name except FID, VID,
                // X, Y and Z.
                var allFields = ImportInstance.AddFields(headerData.Where(item => !string.IsNullOrWhiteSpace(item) && !new[] { FIDColumn, VIDColumn, XColumn, YColumn, ZColumn }.Contains(item, StringComparer.InvariantCultureIgnoreCase)).ToArray());

                var attributesMap = CheckFieldsAndPrepareAttributesMap(allFields, headerData);
                // Column indexes are resolved once from the header; Z and FID are -1 when absent,
                // and the geometry checks have already required X and Y.
                int xColumnIndex = Array.IndexOf(headerData, headerData.Where(a => string.Equals(a, XColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                int yColumnIndex = Array.IndexOf(headerData, headerData.Where(a => string.Equals(a, YColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());

                int zColumnIndex = Array.IndexOf(headerData, headerData.Where(a => string.Equals(a, ZColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                int fidColumnindex = Array.IndexOf(headerData, headerData.Where(a => string.Equals(a, FIDColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());

                // Reads from the position left after the header line, so the first row here is the
                // first data row.
                while ((line = ReadStream.ReadLine()) != null)
                {
                    // Blank lines are skipped without affecting grouping or progress.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        ProgressToken.ThrowIfCancellationRequested();
                        // Progress uses the base stream position, which advances in buffered
                        // blocks, so the percentage moves in steps rather than per line.
                        ProgressToken.Report((float)ReadStream.BaseStream.Position / (float)TotalBytes * 100.0f);
                        dataValues = Regex.Split(line, Seperator + regexPattern);
                        dataValues = dataValues.Select(s => TrimQuotationMarks(s)).ToArray();

                        var x = dataValues[xColumnIndex];
                        var y = dataValues[yColumnIndex];
                        // Without a Z column every point gets elevation 0.
                        var z = "0";
                        var fidVlaue = fidColumnindex >= 0 ? dataValues[fidColumnindex] : "";

                        if (zColumnIndex >= 0)
                        {
                            z = dataValues[zColumnIndex];
                        }
                        else
                        {
                            // if there is no z column in the source file, no need to keep the z in the geometry
                            geometryDef.HasZ = false;
                        }

                        attributeValues = new string[attributesMap.Count];

                        // The Picture-only map from CheckFieldsAndPrepareAttributesMap stores an
                        // empty value instead of reading a column.
                        if ((attributeValues.Length == 1) && attributesMap[0].AttributeName.Equals(Strings.Picture))
                        {
                            attributeValues[0] = "";
                        }
                        else
                        {
                            for (int index = 0; index < attributesMap.Count; index++)
                            {
                                // Values are copied in field order from the matched column of this
                                // row.
                                attributeValues[index] = dataValues[(attributesMap[index].ColumnPosition)];
                            }
                        }

                        Geometry.IPoint point = ShapeFileImportBase.ConvertVectorToPoint(x, y, z, ImportInstance.SpatialReference);

                        if (FeatureGeometryType == Geometry.alrinorGeometryType.alrinorGeometryPoint)
                        {
                            geometry = point;
                            // The feature class is created on the first save, after the first data
                            // row has set HasZ.
                            asciiFeatureClass = asciiFeatureClass ?? (ImportInstance as AsciiImportController).m_workSpace.CreateFeatureClass(tableName, geometryDef, allFields);
                            (ImportInstance as AsciiImportController).SaveFeature(asciiFeatureClass, geometry, attributeValues);
                        }
                        else
                        {
                            // A change of FID closes the current shape; FIDs are grouped only
                            // while consecutive, so the sequence 1, 2, 1 yields three features.
                            if (!previousFid.Equals(fidVlaue))
                            {
                                // Skipped on the first data row, when no shape is open yet.
                                if (!string.IsNullOrEmpty(previousFid))
                                {
                                    asciiFeatureClass = asciiFeatureClass ?? (ImportInstance as AsciiImportController).m_workSpace.CreateFeatureClass(tableName, geometryDef, allFields);
                                    (ImportInstance as AsciiImportController).SaveFeature(asciiFeatureClass, geometry, previousAttributeValues);
                                }

                                if (FeatureGeometryType == Geometry.alrinorGeometryType.alrinorGeometryPolyline)
                                {
                                    geometry = new Geometry.PolylineClass();
                                }
                                else
                                {
                                    geometry = new Geometry.PolygonClass();
                                }
                                geometryCollection = (Geometry.IPointCollection)geometry;
                                previousFid = fidVlaue;
                            }

                            // Every row adds its point as the next vertex of the open shape.
                            geometryCollection.AddPoint(point);
                            previousAttributeValues = attributeValues;
                        }
                    }
                }

                // The last open polyline or polygon has no following FID change, so it is saved
                // after the loop with the final row's values.
                if (FeatureGeometryType != Geometry.alrinorGeometryType.alrinorGeometryPoint)
                {
                    asciiFeatureClass = asciiFeatureClass ?? (ImportInstance as AsciiImportController).m_workSpace.CreateFeatureClass(tableName, geometryDef, allFields);
                    (ImportInstance as AsciiImportController).SaveFeature(asciiFeatureClass, geometry, attributeValues);
                }

                // Closing the reader also closes the file stream opened in the constructor.
                if (ReadStream != null)
                    ReadStream.Close();

                return asciiFeatureClass;
            }

            /// <summary>
            /// Check header columns whether it contains point type column.
            /// </summary>
            /// <returns></returns>
            /// <param name="headerLine">Header line.</param>
            /// <param name="seperator">Seperator.</param>
            public static bool IsSupportedByPointType(string headerLine, char seperator)
            {
                // Plain split without the quote-aware pattern and without stripping quotes, so a
                // header column written as "X" in quotes does not match.
                string[] headerColumn = headerLine.Split(seperator);
                if (headerColumn.Contains(XColumn, StringComparer.InvariantCultureIgnoreCase) && headerColumn.Contains(YColumn, StringComparer.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Determines whether this instance is supported by line type the specified headerLine seperator streamReader.
            /// </summary>
            /// <returns><c>true</c> if this instance is supported by line type the specified headerLine seperator streamReader; otherwise, <c>false</c>.</returns>
            /// <param name="headerLine">Header line.</param>
            /// <param name="seperator">Seperator.</param>
            /// <param name="streamReader">Stream reader.</param>
            public static bool IsSupportedByLineType(string headerLine, char seperator, StreamReader streamReader)
            {
                bool IsSupportedByLineType = false;
                string[] headerColumn = headerLine.Split(seperator);

                if (headerColumn.Contains(FIDColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(VIDColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(XColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(YColumn, StringComparer.InvariantCultureIgnoreCase))
                {
                    // Position of the FID column, used to read the FID from the first two data
                    // rows.
                    var fIdValue = Array.IndexOf(headerColumn, headerColumn.Where(a => string.Equals(a, FIDColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                    // Check if the first two lines are the same FID's
                    var line = streamReader.ReadLine();
                    if (line != null)
                    {
                        // FID of the first data row.
                        var header = line.Split(seperator)[fIdValue];
                        var firstLine = streamReader.ReadLine();
                        if (firstLine != null)
                        {
                            var firstLineSplit = firstLine.Split(seperator);
                            // True when the second data row has the same FID as the first, e.g.
                            // rows 1;1;10;20 and 1;2;11;21.
                            if (firstLineSplit[fIdValue].Equals(header))
                            {
                                IsSupportedByLineType = true;
                            }
                        }
                    }

                    // Restores the reader to just after the header for later reads.
                    ResetStream(streamReader);
                }

                return IsSupportedByLineType;
            }

            /// <summary>
            /// Determines whether this instance is supported by polygon type the specified headerLine seperator streamReader.
            /// </summary>
            /// <returns><c>true</c> if this instance is supported by polygon type the specified headerLine seperator streamReader; otherwise, <c>false</c>.</returns>
            /// <param name="headerLine">Header line.</param>
            /// <param name="seperator">Seperator.</param>
            /// <param name="streamReader">Stream reader.</param>
            public static bool IsSupportedByPolygonType(string headerLine, char seperator, StreamReader streamReader)
            {
                var isSupportedByPolygonType = false;

                var headerColumn = headerLine.Split(seperator);
                if (headerColumn.Contains(FIDColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(VIDColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(XColumn, StringComparer.InvariantCultureIgnoreCase) &&
                    headerColumn.Contains(YColumn, StringComparer.InvariantCultureIgnoreCase))
                {
                    // Check if the first two lines are the same FID's
                    var fIdValue = Array.IndexOf(headerColumn, headerColumn.Where(a => string.Equals(a, FIDColumn, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());

                    var lineRead = streamReader.ReadLine();
                    if (lineRead != null)
                    {
                        var header = lineRead.Split(seperator)[fIdValue];
                        // Walks the rows following the first while they are non-blank and share
                        // its FID; a null at end of file also ends the loop.
                        while (streamReader.ReadLine() is var value && !string.IsNullOrWhiteSpace(value))
                        {
                            if (!value.Split(seperator)[fIdValue].Equals(header))
                                break;
                            // A later row identical in full to the first row means the ring closes
                            // on its starting vertex, e.g. FID 1 rows A, B, C, A.
                            if (value.Equals(lineRead))
                            {
                                isSupportedByPolygonType = true;
                            }
                        }
                    }

                    // Restores the reader to just after the header whether or not a polygon was
                    // found.
                    ResetStream(streamReader);
                }

                return isSupportedByPolygonType;
            }
        }

        private static class CsvSeparatorDetector
        {
            /// <summary>
            /// Counts each candidate separator outside quoted values across the first rowCount rows
            /// and returns the most frequent one.
            /// </summary>
            public static Char Detect(TextReader reader, Int32 rowCount, IList<Char> separators)
            {
                // One counter per candidate, in the same order as separators.
                IList<Int32> separatorsCount = new Int32[separators.Count];

                Int32 character;
                Int32 row = 0;

                Boolean quoted = false;
                Boolean firstChar = true;

                while (row < rowCount)
                {
                    character = reader.Read();

                    switch (character)
                    {
                        // A quote opens a quoted value only as the first character of a value;
                        // inside one, a doubled quote is an escaped quote and is skipped, while a
                        // single quote closes the value.
                        case '"':
                            if (quoted)
                            {
                                if (reader.Peek() != '"') // Value is quoted and current character is " and next character is not ".
                                    quoted = false;
                                else
                                    reader.Read(); // Value is quoted and current and next characters are " - read (skip) peeked qoute.
                            }
                            else
                            {
                                if (firstChar) // Set value as quoted only if this quote is the first char in the value.
                                    quoted = true;
                            }
                            break;

                        // A newline inside a quoted value does not end the row; continue skips the
                        // firstChar reset below, so the next character starts a new value.
                        case '\n':
                            if (!quoted)
                            {
                                ++row;
                                firstChar = true;
                                continue;
                            }
                            break;

                        // End of input ends scanning even if fewer rows were read.
                        case -1:
                            row = rowCount;
                            break;

                        default:
                            if (!quoted)
                            {
                                Int32 index = separators.IndexOf((Char)character);
                                if (index != -1)
                                {
                                    ++separatorsCount[index];
                                    // A separator starts a new value, so a quote right after it
                                    // can open quoting.
                                    firstChar = true;
                                    continue;
                                }
                            }
                            break;
                    }

                    // Any other character means the current value has begun, so a later quote in
                    // it is treated as plain text.
                    if (firstChar)
                        firstChar = false;
                }

                Int32 maxCount = separatorsCount.Max();

                // Returns '\0' when no candidate appears; ties go to the earliest candidate in the
                // list, so with the list ';', '\t', ',', ' ' a semicolon wins a tie with a comma.
                return maxCount == 0 ? '\0' : separators[separatorsCount.IndexOf(maxCount)];
            }
        }
    }
}
