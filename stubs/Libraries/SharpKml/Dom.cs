// Stands in for SharpKml.Dom (SharpKml 2.x): the KML elements the KML export builds and the import reads (kml, Document,
// Folder, Placemark, Point, LineString, LinearRing, Polygon, MultiGeometry, Style, StyleMap, LineStyle, PolyStyle,
// Schema, ExtendedData), each writing and reading itself for SharpKml.Base's Serializer and Parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
	public enum AltitudeMode
	{
		ClampToGround,
		RelativeToGround,
		Absolute
	}

	public abstract class Element
	{
		internal const string KmlNamespace = "http://www.opengis.net/kml/2.2";
		internal const string GxNamespace = "http://www.google.com/kml/ext/2.2";

		public Element Parent { get; internal set; }

		internal abstract string Tag { get; }

		/// <summary>
		/// Any tag outside this list gives null, and the parser then takes that element as a plain
		/// value of its parent or drops it; SharpKml's parser keeps unrecognised elements as
		/// UnknownElement objects instead.
		/// </summary>
		internal static Element Create(string tag)
		{
			switch (tag)
			{
				case "kml": return new Kml();
				case "Document": return new Document();
				case "Folder": return new Folder();
				case "Placemark": return new Placemark();
				case "Point": return new Point();
				case "LineString": return new LineString();
				case "LinearRing": return new LinearRing();
				case "Polygon": return new Polygon();
				case "outerBoundaryIs": return new OuterBoundary();
				case "innerBoundaryIs": return new InnerBoundary();
				case "MultiGeometry": return new MultipleGeometry();
				case "Style": return new Style();
				case "StyleMap": return new StyleMapCollection();
				case "Pair": return new Pair();
				case "LineStyle": return new LineStyle();
				case "PolyStyle": return new PolygonStyle();
				case "Schema": return new Schema();
				case "SimpleField": return new SimpleField();
				case "ExtendedData": return new ExtendedData();
				case "SchemaData": return new SchemaData();
				case "SimpleData": return new SimpleData();
				case "Data": return new Data();
			}
			return null;
		}

		internal void Write(XmlWriter writer, bool root = false)
		{
			writer.WriteStartElement(Tag, KmlNamespace);
			if (root && this is Kml)
			{
				writer.WriteAttributeString("xmlns", "gx", null, GxNamespace);
			}
			WriteAttributes(writer);
			WriteContent(writer);
			writer.WriteEndElement();
		}

		internal virtual void WriteAttributes(XmlWriter writer)
		{
		}

		internal virtual void WriteContent(XmlWriter writer)
		{
		}

		internal virtual void ReadAttribute(string name, string value)
		{
		}

		/// <summary>Takes the text of a simple child element.</summary>
		internal virtual void ReadValue(string name, string value)
		{
		}

		/// <summary>Takes the element's own text.</summary>
		internal virtual void ReadText(string text)
		{
		}

		/// <summary>Adds a child read by the parser; false for a child this element does not hold.</summary>
		internal virtual bool AddChild(Element child)
		{
			return false;
		}

		/// <summary>
		/// Adopt accepts a null child, storing the null as given, and re-parents a child that
		/// already has a parent without removing it from the old parent's list; SharpKml's Add
		/// methods throw for a null child and for one that belongs to another element.
		/// </summary>
		internal T Adopt<T>(T child) where T : Element
		{
			if (child != null)
			{
				child.Parent = this;
			}
			return child;
		}

		/// <summary>Text holding any of &amp;'&lt;&gt;" is written as CDATA.</summary>
		internal static void WriteText(XmlWriter writer, string text)
		{
			if (text.IndexOfAny(new[] { '&', '\'', '<', '>', '"' }) == -1)
			{
				writer.WriteString(text);
			}
			else
			{
				writer.WriteCData(text);
			}
		}

		internal static void WriteValue(XmlWriter writer, string name, string value, string ns = KmlNamespace)
		{
			if (value != null)
			{
				writer.WriteStartElement(name, ns);
				WriteText(writer, value);
				writer.WriteEndElement();
			}
		}

		internal static string Format(double? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null;
		}

		internal static string Format(bool? value)
		{
			return value.HasValue ? (value.Value ? "1" : "0") : null;
		}

		internal static string Format(AltitudeMode? value)
		{
			if (!value.HasValue)
			{
				return null;
			}
			string name = value.Value.ToString();
			return char.ToLowerInvariant(name[0]) + name.Substring(1);
		}

		internal static double? ParseDouble(string value)
		{
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : (double?)null;
		}

		internal static bool? ParseBool(string value)
		{
			value = value.Trim();
			return value == "1" || value == "true" ? true : (value == "0" || value == "false" ? false : (bool?)null);
		}

		internal static AltitudeMode? ParseAltitudeMode(string value)
		{
			AltitudeMode result;
			return Enum.TryParse(value.Trim(), true, out result) ? result : (AltitudeMode?)null;
		}

		internal static Uri ParseUri(string value)
		{
			Uri result;
			return Uri.TryCreate(value.Trim(), UriKind.RelativeOrAbsolute, out result) ? result : null;
		}
	}

	public sealed class Kml : Element
	{
		private Feature m_feature;

		internal override string Tag
		{
			get { return "kml"; }
		}

		public Feature Feature
		{
			get { return m_feature; }
			set { m_feature = Adopt(value); }
		}

		internal override void WriteContent(XmlWriter writer)
		{
			if (m_feature != null)
			{
				m_feature.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is Feature))
			{
				return false;
			}
			Feature = (Feature)child;
			return true;
		}
	}

	public abstract class Feature : Element
	{
		private readonly List<StyleSelector> m_styles = new List<StyleSelector>();
		private ExtendedData m_extendedData;

		public string Name { get; set; }

		public Uri StyleUrl { get; set; }

		public ExtendedData ExtendedData
		{
			get { return m_extendedData; }
			set { m_extendedData = Adopt(value); }
		}

		public void AddStyle(StyleSelector style)
		{
			m_styles.Add(Adopt(style));
		}

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "name", Name);
			WriteValue(writer, "styleUrl", StyleUrl == null ? null : StyleUrl.OriginalString);
			foreach (StyleSelector style in m_styles)
			{
				style.Write(writer);
			}
			if (m_extendedData != null)
			{
				m_extendedData.Write(writer);
			}
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "name")
			{
				Name = value;
			}
			else if (name == "styleUrl")
			{
				StyleUrl = ParseUri(value);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is StyleSelector)
			{
				AddStyle((StyleSelector)child);
			}
			else if (child is ExtendedData)
			{
				ExtendedData = (ExtendedData)child;
			}
			else
			{
				return false;
			}
			return true;
		}
	}

	public abstract class Container : Feature
	{
		private readonly List<Feature> m_features = new List<Feature>();

		public void AddFeature(Feature feature)
		{
			m_features.Add(Adopt(feature));
		}

		/// <summary>Removes feature from this container; false when it is not held here.</summary>
		public bool RemoveFeature(Element feature)
		{
			if (!m_features.Remove(feature as Feature))
			{
				return false;
			}
			feature.Parent = null;
			return true;
		}

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteMembers(writer);
			foreach (Feature feature in m_features)
			{
				feature.Write(writer);
			}
		}

		internal virtual void WriteMembers(XmlWriter writer)
		{
		}

		internal override bool AddChild(Element child)
		{
			if (child is Feature)
			{
				AddFeature((Feature)child);
				return true;
			}
			return base.AddChild(child);
		}
	}

	public sealed class Document : Container
	{
		private readonly List<Schema> m_schemas = new List<Schema>();

		internal override string Tag
		{
			get { return "Document"; }
		}

		public void AddSchema(Schema schema)
		{
			m_schemas.Add(Adopt(schema));
		}

		internal override void WriteMembers(XmlWriter writer)
		{
			foreach (Schema schema in m_schemas)
			{
				schema.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is Schema)
			{
				AddSchema((Schema)child);
				return true;
			}
			return base.AddChild(child);
		}
	}

	public sealed class Folder : Container
	{
		internal override string Tag
		{
			get { return "Folder"; }
		}
	}

	public sealed class Placemark : Feature
	{
		private Geometry m_geometry;

		internal override string Tag
		{
			get { return "Placemark"; }
		}

		public Geometry Geometry
		{
			get { return m_geometry; }
			set { m_geometry = Adopt(value); }
		}

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			if (m_geometry != null)
			{
				m_geometry.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is Geometry)
			{
				Geometry = (Geometry)child;
				return true;
			}
			return base.AddChild(child);
		}
	}

	public abstract class Geometry : Element
	{
		public AltitudeMode? AltitudeMode { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "altitudeMode", Format(AltitudeMode));
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "altitudeMode")
			{
				AltitudeMode = ParseAltitudeMode(value);
			}
		}
	}

	/// <summary>
	/// This stub offers only Add, Count and enumeration; SharpKml's CoordinateCollection is a full
	/// ICollection&lt;Vector&gt; with Remove, Contains and Clear.
	/// </summary>
	public sealed class CoordinateCollection : IEnumerable<Vector>
	{
		private readonly List<Vector> m_points = new List<Vector>();

		public int Count
		{
			get { return m_points.Count; }
		}

		public void Add(Vector point)
		{
			m_points.Add(point);
		}

		public IEnumerator<Vector> GetEnumerator()
		{
			return m_points.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>"lon,lat[,alt]" tuples separated by white space.</summary>
		internal static string Format(IEnumerable<Vector> points)
		{
			return string.Join(" ", points.Select(p => string.Join(",", new[] { p.Longitude, p.Latitude }.Concat(
				p.Altitude.HasValue ? new[] { p.Altitude.Value } : new double[0]).Select(d => d.ToString(CultureInfo.InvariantCulture)))));
		}

		/// <summary>Tuples that are not numbers are left out.</summary>
		internal static CoordinateCollection Parse(string text)
		{
			var points = new CoordinateCollection();
			foreach (string tuple in text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				double?[] values = tuple.Split(',').Select(Element.ParseDouble).ToArray();
				if (values.Length >= 2 && values.Take(Math.Min(values.Length, 3)).All(v => v.HasValue))
				{
					points.Add(new Vector { Latitude = values[1].Value, Longitude = values[0].Value, Altitude = values.Length > 2 ? values[2] : null });
				}
			}
			return points;
		}
	}

	public sealed class Point : Geometry
	{
		internal override string Tag
		{
			get { return "Point"; }
		}

		public Vector Coordinate { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteValue(writer, "coordinates", Coordinate == null ? null : CoordinateCollection.Format(new[] { Coordinate }));
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "coordinates")
			{
				Coordinate = CoordinateCollection.Parse(value).FirstOrDefault();
			}
			base.ReadValue(name, value);
		}
	}

	public sealed class LineString : Geometry
	{
		internal override string Tag
		{
			get { return "LineString"; }
		}

		public CoordinateCollection Coordinates { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteValue(writer, "coordinates", Coordinates == null ? null : CoordinateCollection.Format(Coordinates));
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "coordinates")
			{
				Coordinates = CoordinateCollection.Parse(value);
			}
			base.ReadValue(name, value);
		}
	}

	public sealed class LinearRing : Geometry
	{
		internal override string Tag
		{
			get { return "LinearRing"; }
		}

		public CoordinateCollection Coordinates { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteValue(writer, "coordinates", Coordinates == null ? null : CoordinateCollection.Format(Coordinates));
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "coordinates")
			{
				Coordinates = CoordinateCollection.Parse(value);
			}
			base.ReadValue(name, value);
		}
	}

	public abstract class Boundary : Element
	{
		private LinearRing m_ring;

		public LinearRing LinearRing
		{
			get { return m_ring; }
			set { m_ring = Adopt(value); }
		}

		internal override void WriteContent(XmlWriter writer)
		{
			if (m_ring != null)
			{
				m_ring.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is LinearRing))
			{
				return false;
			}
			LinearRing = (LinearRing)child;
			return true;
		}
	}

	public sealed class OuterBoundary : Boundary
	{
		internal override string Tag
		{
			get { return "outerBoundaryIs"; }
		}
	}

	public sealed class InnerBoundary : Boundary
	{
		internal override string Tag
		{
			get { return "innerBoundaryIs"; }
		}
	}

	public sealed class Polygon : Geometry
	{
		private readonly List<InnerBoundary> m_inner = new List<InnerBoundary>();
		private OuterBoundary m_outer;

		internal override string Tag
		{
			get { return "Polygon"; }
		}

		public OuterBoundary OuterBoundary
		{
			get { return m_outer; }
			set { m_outer = Adopt(value); }
		}

		public IEnumerable<InnerBoundary> InnerBoundary
		{
			get { return m_inner; }
		}

		public void AddInnerBoundary(InnerBoundary boundary)
		{
			m_inner.Add(Adopt(boundary));
		}

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			if (m_outer != null)
			{
				m_outer.Write(writer);
			}
			foreach (InnerBoundary boundary in m_inner)
			{
				boundary.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is OuterBoundary)
			{
				OuterBoundary = (OuterBoundary)child;
			}
			else if (child is InnerBoundary)
			{
				AddInnerBoundary((InnerBoundary)child);
			}
			else
			{
				return false;
			}
			return true;
		}
	}

	public sealed class MultipleGeometry : Geometry
	{
		private readonly List<Geometry> m_geometries = new List<Geometry>();

		internal override string Tag
		{
			get { return "MultiGeometry"; }
		}

		public IEnumerable<Geometry> Geometry
		{
			get { return m_geometries; }
		}

		public void AddGeometry(Geometry geometry)
		{
			m_geometries.Add(Adopt(geometry));
		}

		internal override void WriteContent(XmlWriter writer)
		{
			foreach (Geometry geometry in m_geometries)
			{
				geometry.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is Geometry))
			{
				return false;
			}
			AddGeometry((Geometry)child);
			return true;
		}
	}

	public abstract class StyleSelector : Element
	{
		public string Id { get; set; }

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (Id != null)
			{
				writer.WriteAttributeString("id", Id);
			}
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "id")
			{
				Id = value;
			}
		}
	}

	public sealed class Style : StyleSelector
	{
		private LineStyle m_line;
		private PolygonStyle m_polygon;

		internal override string Tag
		{
			get { return "Style"; }
		}

		public LineStyle Line
		{
			get { return m_line; }
			set { m_line = Adopt(value); }
		}

		public PolygonStyle Polygon
		{
			get { return m_polygon; }
			set { m_polygon = Adopt(value); }
		}

		internal override void WriteContent(XmlWriter writer)
		{
			if (m_line != null)
			{
				m_line.Write(writer);
			}
			if (m_polygon != null)
			{
				m_polygon.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is LineStyle)
			{
				Line = (LineStyle)child;
			}
			else if (child is PolygonStyle)
			{
				Polygon = (PolygonStyle)child;
			}
			else
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>A StyleMap: its pairs (normal, highlight) each name a style by URL.</summary>
	public sealed class StyleMapCollection : StyleSelector, IEnumerable<Pair>
	{
		private readonly List<Pair> m_pairs = new List<Pair>();

		internal override string Tag
		{
			get { return "StyleMap"; }
		}

		/// <summary>
		/// Add is internal in this stub, so only the parser can put pairs into a StyleMap; in
		/// SharpKml, StyleMapCollection.Add is public.
		/// </summary>
		internal void Add(Pair pair)
		{
			m_pairs.Add(Adopt(pair));
		}

		public IEnumerator<Pair> GetEnumerator()
		{
			return m_pairs.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void WriteContent(XmlWriter writer)
		{
			foreach (Pair pair in m_pairs)
			{
				pair.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is Pair))
			{
				return false;
			}
			Add((Pair)child);
			return true;
		}
	}

	public sealed class Pair : Element
	{
		internal override string Tag
		{
			get { return "Pair"; }
		}

		public Uri StyleUrl { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "styleUrl", StyleUrl == null ? null : StyleUrl.OriginalString);
		}

		/// <summary>
		/// This stub neither reads nor writes the pair's key child, so its normal or highlight
		/// state is lost on a round trip; SharpKml keeps the key in Pair.State.
		/// </summary>
		internal override void ReadValue(string name, string value)
		{
			if (name == "styleUrl")
			{
				StyleUrl = ParseUri(value);
			}
		}
	}

	public abstract class ColorStyle : Element
	{
		public Color32? Color { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "color", Color.HasValue ? Color.Value.ToString() : null);
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "color")
			{
				Color = Color32.Parse(value);
			}
		}
	}

	/// <summary>Line colour and width, with Google's gx:outerColor and gx:outerWidth.</summary>
	public sealed class LineStyle : ColorStyle
	{
		internal override string Tag
		{
			get { return "LineStyle"; }
		}

		public double? Width { get; set; }

		public Color32? OuterColor { get; set; }

		public double? OuterWidth { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteValue(writer, "width", Format(Width));
			WriteValue(writer, "outerColor", OuterColor.HasValue ? OuterColor.Value.ToString() : null, GxNamespace);
			WriteValue(writer, "outerWidth", Format(OuterWidth), GxNamespace);
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "width")
			{
				Width = ParseDouble(value);
			}
			else if (name == "outerColor")
			{
				OuterColor = Color32.Parse(value);
			}
			else if (name == "outerWidth")
			{
				OuterWidth = ParseDouble(value);
			}
			base.ReadValue(name, value);
		}
	}

	public sealed class PolygonStyle : ColorStyle
	{
		internal override string Tag
		{
			get { return "PolyStyle"; }
		}

		public bool? Fill { get; set; }

		public bool? Outline { get; set; }

		internal override void WriteContent(XmlWriter writer)
		{
			base.WriteContent(writer);
			WriteValue(writer, "fill", Format(Fill));
			WriteValue(writer, "outline", Format(Outline));
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "fill")
			{
				Fill = ParseBool(value);
			}
			else if (name == "outline")
			{
				Outline = ParseBool(value);
			}
			base.ReadValue(name, value);
		}
	}

	public sealed class Schema : Element
	{
		private readonly List<SimpleField> m_fields = new List<SimpleField>();

		internal override string Tag
		{
			get { return "Schema"; }
		}

		public string Id { get; set; }

		public IEnumerable<SimpleField> Fields
		{
			get { return m_fields; }
		}

		public void AddField(SimpleField field)
		{
			m_fields.Add(Adopt(field));
		}

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (Id != null)
			{
				writer.WriteAttributeString("id", Id);
			}
		}

		internal override void WriteContent(XmlWriter writer)
		{
			foreach (SimpleField field in m_fields)
			{
				field.Write(writer);
			}
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "id")
			{
				Id = value;
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is SimpleField))
			{
				return false;
			}
			AddField((SimpleField)child);
			return true;
		}
	}

	public sealed class SimpleField : Element
	{
		internal override string Tag
		{
			get { return "SimpleField"; }
		}

		public string Name { get; set; }

		public string FieldType { get; set; }

		public string DisplayName { get; set; }

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (FieldType != null)
			{
				writer.WriteAttributeString("type", FieldType);
			}
			if (Name != null)
			{
				writer.WriteAttributeString("name", Name);
			}
		}

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "displayName", DisplayName);
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "name")
			{
				Name = value;
			}
			else if (name == "type")
			{
				FieldType = value;
			}
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "displayName")
			{
				DisplayName = value;
			}
		}
	}

	public sealed class ExtendedData : Element
	{
		private readonly List<Data> m_data = new List<Data>();
		private readonly List<SchemaData> m_schemaData = new List<SchemaData>();

		internal override string Tag
		{
			get { return "ExtendedData"; }
		}

		public IEnumerable<Data> Data
		{
			get { return m_data; }
		}

		public IEnumerable<SchemaData> SchemaData
		{
			get { return m_schemaData; }
		}

		public void AddData(Data data)
		{
			m_data.Add(Adopt(data));
		}

		public void AddSchemaData(SchemaData data)
		{
			m_schemaData.Add(Adopt(data));
		}

		internal override void WriteContent(XmlWriter writer)
		{
			foreach (Data data in m_data)
			{
				data.Write(writer);
			}
			foreach (SchemaData data in m_schemaData)
			{
				data.Write(writer);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (child is Data)
			{
				AddData((Data)child);
			}
			else if (child is SchemaData)
			{
				AddSchemaData((SchemaData)child);
			}
			else
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>An untyped value: &lt;Data name="…"&gt;&lt;value&gt;…&lt;/value&gt;&lt;/Data&gt;.</summary>
	public sealed class Data : Element
	{
		internal override string Tag
		{
			get { return "Data"; }
		}

		public string Name { get; set; }

		public string Value { get; set; }

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (Name != null)
			{
				writer.WriteAttributeString("name", Name);
			}
		}

		internal override void WriteContent(XmlWriter writer)
		{
			WriteValue(writer, "value", Value);
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "name")
			{
				Name = value;
			}
		}

		internal override void ReadValue(string name, string value)
		{
			if (name == "value")
			{
				Value = value;
			}
		}
	}

	public sealed class SchemaData : Element
	{
		private readonly List<SimpleData> m_data = new List<SimpleData>();

		internal override string Tag
		{
			get { return "SchemaData"; }
		}

		public Uri SchemaUrl { get; set; }

		public IEnumerable<SimpleData> SimpleData
		{
			get { return m_data; }
		}

		public void AddData(SimpleData data)
		{
			m_data.Add(Adopt(data));
		}

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (SchemaUrl != null)
			{
				writer.WriteAttributeString("schemaUrl", SchemaUrl.OriginalString);
			}
		}

		internal override void WriteContent(XmlWriter writer)
		{
			foreach (SimpleData data in m_data)
			{
				data.Write(writer);
			}
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "schemaUrl")
			{
				SchemaUrl = ParseUri(value);
			}
		}

		internal override bool AddChild(Element child)
		{
			if (!(child is SimpleData))
			{
				return false;
			}
			AddData((SimpleData)child);
			return true;
		}
	}

	public sealed class SimpleData : Element
	{
		internal override string Tag
		{
			get { return "SimpleData"; }
		}

		public string Name { get; set; }

		public string Text { get; set; }

		internal override void WriteAttributes(XmlWriter writer)
		{
			if (Name != null)
			{
				writer.WriteAttributeString("name", Name);
			}
		}

		internal override void WriteContent(XmlWriter writer)
		{
			if (Text != null)
			{
				WriteText(writer, Text);
			}
		}

		internal override void ReadAttribute(string name, string value)
		{
			if (name == "name")
			{
				Name = value;
			}
		}

		internal override void ReadText(string text)
		{
			Text = text;
		}
	}
}
