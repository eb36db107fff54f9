/*
 * Writes an object graph to XML by reflection and rebuilds it from XML, using one instance per
 * direction, built on either a writer or a reader. Serialize passes the object to WriteValue,
 * which recurses through fields and list items. Deserialize scans for a named element and passes
 * its subtree to ReadValue, which mirrors that recursion. ReadValue resolves each element's type
 * attribute through ResolveType and the type mapping set by the latest Deserialize call. Dispose
 * flushes and releases whichever of the writer or reader the instance holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ALRINOR.Zeno.Utilities
{
	/// <summary>
	/// Writes the fields of [Serializable] objects as XML elements and reads them back: simple values
	/// as text, objects and lists as nested elements carrying their type. Delegates and
	/// [NonSerialized] fields are left out.
	/// </summary>
	internal class XmlFormatter : IDisposable
	{
		private const BindingFlags c_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private XmlReader m_reader;
		private XmlWriter m_writer;
		private Type[] m_typeMapping = new Type[0];

		public XmlFormatter(XmlReader reader)
		{
			m_reader = reader;
		}

		public XmlFormatter(XmlWriter writer)
		{
			m_writer = writer;
		}

		public static XmlReader CreateReader(Stream stream)
		{
			// Whitespace must be skipped because ReadValue reads child elements only while the
			// reader stands on an Element node. Whitespace text between elements would end that
			// loop early.
			return XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true });
		}

		public static XmlWriter CreateWriter(Stream stream)
		{
			// CloseOutput = false leaves the stream open when Dispose releases the writer.
			return XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false });
		}

		public XmlWriter Writer
		{
			get { return m_writer; }
		}

		public XmlReader Reader
		{
			get { return m_reader; }
		}

		public void Serialize(string strName, object obj)
		{
			WriteValue(strName, obj);
		}

		/// <summary>
		/// Reads the next element named strName; null when there is none.
		/// </summary>
		public object Deserialize(string strName, Type[] typeMapping)
		{
			m_typeMapping = typeMapping ?? new Type[0];
			while (m_reader.Read())
			{
				if (m_reader.NodeType == XmlNodeType.Element && m_reader.LocalName == XmlConvert.EncodeLocalName(strName))
				{
					// ReadSubtree confines ReadValue to this one element. The extra Read moves the
					// subtree reader onto the element so that its attributes can be read.
					XmlReader subtree = m_reader.ReadSubtree();
					subtree.Read();
					return ReadValue(subtree, null);
				}
			}
			return null;
		}

		public void Dispose()
		{
			if (m_writer != null)
			{
				m_writer.Flush();
				m_writer.Dispose();
				m_writer = null;
			}
			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}
		}

		private static bool IsSimple(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(Guid) || t == typeof(DateTime) || t == typeof(TimeSpan);
		}

		private void WriteValue(string strName, object obj)
		{
			m_writer.WriteStartElement(XmlConvert.EncodeLocalName(strName));
			if (obj == null)
			{
				m_writer.WriteAttributeString("null", "true");
				m_writer.WriteEndElement();
				return;
			}
			Type t = obj.GetType();
			m_writer.WriteAttributeString("type", t.FullName);
			if (IsSimple(t))
			{
				m_writer.WriteString(ToText(obj));
			}
			else if (t.IsArray || obj is IList)
			{
				foreach (object item in (IEnumerable)obj)
					WriteValue("Item", item);
			}
			else
			{
				// The walk goes from the runtime type up to, but not including, object, reading
				// each level with DeclaredOnly. This way the private fields of base classes are
				// written too, and each field is written once.
				for (Type tt = t; tt != null && tt != typeof(object); tt = tt.BaseType)
				{
					foreach (FieldInfo fi in tt.GetFields(c_flags | BindingFlags.DeclaredOnly))
					{
						if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType) || fi.IsLiteral || fi.IsInitOnly && fi.IsStatic)
							continue;
						object value = fi.GetValue(obj);
						// A non-null value that is neither simple, [Serializable] nor an IList
						// gets no element at all. On reading, such a field keeps whatever the
						// constructor gave it.
						if (value != null && !IsSimple(value.GetType()) && !value.GetType().IsSerializable && !(value is IList))
							continue;
						WriteValue(fi.Name, value);
					}
				}
			}
			m_writer.WriteEndElement();
		}

		private static string ToText(object obj)
		{
			// DateTime keeps its Kind, and other formattable values use the invariant culture.
			// Enums use "G", which writes their names. All of these match the parsing in FromText.
			if (obj is DateTime)
				return XmlConvert.ToString((DateTime)obj, XmlDateTimeSerializationMode.RoundtripKind);
			if (obj is IFormattable)
				return ((IFormattable)obj).ToString(obj is Enum ? "G" : null, CultureInfo.InvariantCulture);
			return obj.ToString();
		}

		private static object FromText(Type t, string strText)
		{
			if (t == typeof(string)) return strText;
			if (t.IsEnum) return Enum.Parse(t, strText);
			if (t == typeof(Guid)) return Guid.Parse(strText);
			if (t == typeof(DateTime)) return XmlConvert.ToDateTime(strText, XmlDateTimeSerializationMode.RoundtripKind);
			if (t == typeof(TimeSpan)) return TimeSpan.Parse(strText, CultureInfo.InvariantCulture);
			return Convert.ChangeType(strText, t, CultureInfo.InvariantCulture);
		}

		private Type ResolveType(string strName)
		{
			foreach (Type t in m_typeMapping)
				if (t.FullName == strName) return t;
			// Types are looked up in this order: the caller's mapping by full name, Type.GetType,
			// this class's assembly, then every loaded assembly. An unknown name throws
			// XmlException.
			Type found = Type.GetType(strName) ?? typeof(XmlFormatter).Assembly.GetType(strName);
			if (found == null)
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = asm.GetType(strName);
					if (found != null) break;
				}
			}
			if (found == null)
				throw new XmlException(string.Format("Unknown type {0}", strName));
			return found;
		}

		/// <summary>
		/// Reads the element the reader stands on; existing gives the object to fill, if any.
		/// </summary>
		private object ReadValue(XmlReader reader, object existing)
		{
			if (reader.GetAttribute("null") == "true")
			{
				reader.Skip();
				return null;
			}
			Type t = ResolveType(reader.GetAttribute("type"));
			if (IsSimple(t))
			{
				return FromText(t, reader.ReadElementContentAsString());
			}
			// This must be read before ReadStartElement moves on. A self-closing element has no
			// end tag, so ReadEndElement must be skipped for it.
			bool bEmpty = reader.IsEmptyElement;
			if (t.IsArray || typeof(IList).IsAssignableFrom(t))
			{
				List<object> items = new List<object>();
				reader.ReadStartElement();
				if (!bEmpty)
				{
					while (reader.NodeType == XmlNodeType.Element)
						items.Add(ReadValue(reader, null));
					reader.ReadEndElement();
				}
				if (t.IsArray)
				{
					Array arr = Array.CreateInstance(t.GetElementType(), items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					return arr;
				}
				// The list type is created through its parameterless constructor, public or not,
				// then filled in document order.
				IList list = (IList)Activator.CreateInstance(t, true);
				foreach (object item in items) list.Add(item);
				return list;
			}

			// A field's existing object is filled in place when its type exactly matches the
			// stored type; otherwise a new instance replaces it.
			object obj = (existing != null && existing.GetType() == t) ? existing : Activator.CreateInstance(t, true);
			reader.ReadStartElement();
			if (!bEmpty)
			{
				while (reader.NodeType == XmlNodeType.Element)
				{
					// Element names are decoded back to field names. Elements with no matching
					// field are skipped, so fields that no longer exist do not stop the read.
					FieldInfo fi = FindField(t, XmlConvert.DecodeName(reader.LocalName));
					if (fi == null)
					{
						reader.Skip();
						continue;
					}
					fi.SetValue(obj, ReadValue(reader, fi.GetValue(obj)));
				}
				reader.ReadEndElement();
			}
			return obj;
		}

		private static FieldInfo FindField(Type t, string strName)
		{
			for (Type tt = t; tt != null && tt != typeof(object); tt = tt.BaseType)
			{
				FieldInfo fi = tt.GetField(strName, c_flags | BindingFlags.DeclaredOnly);
				if (fi != null) return fi;
			}
			return null;
		}
	}
}
