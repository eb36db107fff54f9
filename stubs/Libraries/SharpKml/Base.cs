// Stands in for SharpKml.Base (SharpKml 2.x): Vector, Color32, and the Serializer and Parser that write and read
// the KML subset of SharpKml.Dom (see Dom.cs) with System.Xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using SharpKml.Dom;

namespace SharpKml.Base
{
	public sealed class Vector
	{
		public Vector()
		{
		}

		public Vector(double latitude, double longitude, double altitude)
		{
			Latitude = latitude;
			Longitude = longitude;
			Altitude = altitude;
		}

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public double? Altitude { get; set; }
	}

	/// <summary>A KML colour: aabbggrr in hex.</summary>
	public struct Color32
	{
		public Color32(byte alpha, byte blue, byte green, byte red)
		{
			Alpha = alpha;
			Blue = blue;
			Green = green;
			Red = red;
		}

		public byte Alpha { get; private set; }

		public byte Blue { get; private set; }

		public byte Green { get; private set; }

		public byte Red { get; private set; }

		public static Color32 Parse(string value)
		{
			uint abgr = uint.Parse(value.Trim().TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new Color32((byte)(abgr >> 24), (byte)(abgr >> 16), (byte)(abgr >> 8), (byte)abgr);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:x2}{1:x2}{2:x2}{3:x2}", Alpha, Blue, Green, Red);
		}
	}

	public sealed class ElementEventArgs : EventArgs
	{
		public ElementEventArgs(Element element)
		{
			Element = element;
		}

		public Element Element { get; private set; }
	}

	public class Serializer
	{
		/// <summary>
		/// Writes element as XML to stream, which stays open. A fragment (for appending several elements
		/// to one stream) has no XML declaration.
		/// </summary>
		public void Serialize(Element root, Stream stream, bool fragment)
		{
			var settings = new XmlWriterSettings
			{
				Encoding = new UTF8Encoding(false),
				Indent = true,
				OmitXmlDeclaration = fragment,
				ConformanceLevel = fragment ? ConformanceLevel.Fragment : ConformanceLevel.Document,
				CloseOutput = false
			};
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				root.Write(writer, true);
			}
		}
	}

	public class Parser
	{
		public event EventHandler<ElementEventArgs> ElementAdded;

		/// <summary>
		/// Reads the KML in input. ElementAdded is raised for each element once it is read whole and added
		/// to its parent. With namespaces false the elements are matched by their local names only.
		/// Malformed XML throws XmlException.
		/// </summary>
		public void Parse(TextReader input, bool namespaces)
		{
			var settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Ignore,
				IgnoreComments = true,
				IgnoreProcessingInstructions = true,
				CloseInput = false
			};
			using (XmlReader reader = XmlReader.Create(input, settings))
			{
				reader.MoveToContent();
				if (IsKnown(reader, namespaces))
				{
					ReadElement(reader, namespaces);
				}
			}
		}

		private static bool IsKnown(XmlReader reader, bool namespaces)
		{
			return Element.Create(reader.LocalName) != null &&
				(!namespaces || reader.NamespaceURI == Element.KmlNamespace || reader.NamespaceURI == Element.GxNamespace);
		}

		private Element ReadElement(XmlReader reader, bool namespaces)
		{
			Element element = Element.Create(reader.LocalName);
			while (reader.MoveToNextAttribute())
			{
				element.ReadAttribute(reader.LocalName, reader.Value);
			}
			reader.MoveToElement();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return element;
			}

			var text = new StringBuilder();
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (IsKnown(reader, namespaces))
					{
						Element child = ReadElement(reader, namespaces);
						if (element.AddChild(child))
						{
							OnElementAdded(child);
						}
					}
					else
					{
						string name = reader.LocalName;
						element.ReadValue(name, ReadContent(reader));
					}
				}
				else
				{
					if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
					{
						text.Append(reader.Value);
					}
					reader.Read();
				}
			}
			reader.Read();
			if (text.Length > 0)
			{
				element.ReadText(text.ToString());
			}
			return element;
		}

		/// <summary>The text inside a simple element (its nested elements' text included).</summary>
		private static string ReadContent(XmlReader reader)
		{
			var text = new StringBuilder();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return "";
			}
			int depth = reader.Depth;
			reader.Read();
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
			{
				if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA ||
					reader.NodeType == XmlNodeType.SignificantWhitespace)
				{
					text.Append(reader.Value);
				}
				reader.Read();
			}
			reader.Read();
			return text.ToString();
		}

		private void OnElementAdded(Element element)
		{
			EventHandler<ElementEventArgs> handler = ElementAdded;
			if (handler != null)
			{
				handler(this, new ElementEventArgs(element));
			}
		}
	}
}
