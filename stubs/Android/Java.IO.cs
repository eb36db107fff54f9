// Stand-in for the Android platform (Mono.Android): Java.IO, Java.Util, Java.Util.Zip (real zip files
// through System.IO.Compression), Java.Net, Java.Security and Javax.Net.Ssl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException() { }
		public IOException(string message) : base(message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException() { }
		public FileNotFoundException(string message) : base(message) { }
	}

	public class File : Java.Lang.Object
	{
		public File(string pathname) { Path = pathname; }
		public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
		public File(File parent, string child) : this(parent.Path, child) { }

		public string Path { get; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
		public string Name { get { return System.IO.Path.GetFileName(Path.TrimEnd('/')); } }
		/// <summary>
		/// Works from the absolute path, so a relative pathname still gets a parent folder;
		/// java.io.File.getParent works on the pathname as given and returns null when it has no
		/// parent part.
		/// </summary>
		public string Parent { get { return System.IO.Path.GetDirectoryName(AbsolutePath); } }
		public bool Exists() { return System.IO.File.Exists(Path) || Directory.Exists(Path); }
		public bool IsDirectory { get { return Directory.Exists(Path); } }
		public bool IsFile { get { return System.IO.File.Exists(Path); } }
		public long Length() { return IsFile ? new FileInfo(Path).Length : 0; }
		/// <summary>
		/// Checks only that the path exists, unlike java.io.File.canWrite, which also needs write
		/// permission.
		/// </summary>
		public bool CanWrite() { return Exists(); }

		public bool Mkdirs()
		{
			if (Directory.Exists(Path))
				return false;
			Directory.CreateDirectory(Path);
			return true;
		}

		/// <summary>
		/// Creates missing parent folders too, unlike java.io.File.mkdir, which returns false when
		/// the parent does not exist.
		/// </summary>
		public bool Mkdir() { return Mkdirs(); }

		public bool Delete()
		{
			if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
			if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any()) { Directory.Delete(Path); return true; }
			return false;
		}

		public File[] ListFiles() { return IsDirectory ? Directory.GetFileSystemEntries(Path).Select(p => new File(p)).ToArray() : null; }
		public string[] List() { return IsDirectory ? Directory.GetFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null; }
		public override string ToString() { return Path; }
	}

	public class Reader : Java.Lang.Object
	{
		protected TextReader reader;
		public virtual void Close() { reader?.Dispose(); }
	}

	public class FileReader : Reader
	{
		public FileReader(string fileName)
		{
			if (!System.IO.File.Exists(fileName))
				throw new FileNotFoundException(fileName);
			reader = new StreamReader(fileName);
		}

		public FileReader(File file) : this(file.Path) { }
	}

	public class BufferedReader : Reader
	{
		public BufferedReader(Reader @in) { reader = ReaderOf(@in); }

		static TextReader ReaderOf(Reader r) { return r.GetType().GetField("reader", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(r) as TextReader; }

		public string ReadLine() { return reader.ReadLine(); }
	}
}

namespace Java.Util
{
	public interface IEnumeration : IJavaObject
	{
		bool HasMoreElements { get; }
		Java.Lang.Object NextElement();
	}

	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid guid;
		UUID(Guid guid) { this.guid = guid; }
		/// <summary>
		/// A malformed string throws FormatException here, where Java throws
		/// IllegalArgumentException.
		/// </summary>
		public static UUID FromString(string name) { return new UUID(Guid.Parse(name)); }
		public static UUID RandomUUID() { return new UUID(Guid.NewGuid()); }
		public override string ToString() { return guid.ToString(); }
		public override bool Equals(object o) { return o is UUID u && u.guid == guid; }
		public override int GetHashCode() { return guid.GetHashCode(); }
	}

	public sealed class Locale : Java.Lang.Object
	{
		Locale(string language, string country) { Language = language; Country = country; }
		public static Locale Default { get { var c = System.Globalization.CultureInfo.CurrentCulture; return new Locale(c.TwoLetterISOLanguageName, c.Name.Contains('-') ? c.Name.Substring(c.Name.IndexOf('-') + 1) : ""); } }
		public string Language { get; }
		public string Country { get; }
		public override string ToString() { return Country == "" ? Language : Language + "_" + Country; }
	}
}

namespace Java.Util.Zip
{
	public class ZipEntry : Java.Lang.Object
	{
		public ZipEntry(string name) { Name = name; }
		public string Name { get; }
		public bool IsDirectory { get { return Name.EndsWith("/"); } }
		public long Size { get; set; } = -1;
		public long Time { get; set; } = -1;
	}

	/// <summary>Reads a zip file entry by entry from a stream (local headers; stored or deflated
	/// entries whose sizes the header gives). Read follows Java: -1 at the end of the entry.</summary>
	public class ZipInputStream : Java.Lang.Object
	{
		readonly Stream input;
		Stream entryStream;
		bool closed;

		static ZipInputStream() { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); }

		public ZipInputStream(Stream input) { this.input = input; }

		public ZipEntry NextEntry
		{
			get
			{
				CloseEntry();
				var header = new byte[30];
				if (ReadFully(input, header, 0, 4) < 4 || BitConverter.ToUInt32(header, 0) != 0x04034b50)
					return null;
				if (ReadFully(input, header, 4, 26) < 26)
					throw new Java.IO.IOException("truncated zip entry header");
				int flags = BitConverter.ToUInt16(header, 6);
				int method = BitConverter.ToUInt16(header, 8);
				long compressed = BitConverter.ToUInt32(header, 18);
				long size = BitConverter.ToUInt32(header, 22);
				var name = new byte[BitConverter.ToUInt16(header, 26)];
				ReadFully(input, name, 0, name.Length);
				var extra = new byte[BitConverter.ToUInt16(header, 28)];
				ReadFully(input, extra, 0, extra.Length);
				// Entries with a data descriptor are refused here, while
				// java.util.zip.ZipInputStream reads them.
				if ((flags & 8) != 0)
					throw new Java.IO.IOException("zip entries without sizes in their header (data descriptors) are not read");
				if (method != 0 && method != 8)
					throw new Java.Util.Zip.ZipException("invalid compression method " + method);
				Stream raw = new BoundedStream(input, compressed);
				entryStream = method == 8 ? new System.IO.Compression.DeflateStream(raw, System.IO.Compression.CompressionMode.Decompress, true) : raw;
				// Without the UTF-8 flag, names are decoded as code page 437; the Java class built
				// from a stream alone decodes them as UTF-8 either way.
				var encoding = (flags & 0x800) != 0 ? System.Text.Encoding.UTF8 : System.Text.Encoding.GetEncoding(437);
				// Time stays -1, while Java sets it from the modification time in the header.
				return new ZipEntry(encoding.GetString(name)) { Size = size };
			}
		}

		static int ReadFully(Stream s, byte[] buffer, int offset, int count)
		{
			int total = 0;
			while (total < count)
			{
				int n = s.Read(buffer, offset + total, count - total);
				if (n <= 0 || n > count - total)
					break;
				total += n;
			}
			return total;
		}

		public void CloseEntry()
		{
			if (entryStream == null)
				return;
			var skip = new byte[8192];
			while (entryStream.Read(skip, 0, skip.Length) > 0) { }
			entryStream = null;
		}

		public int Read(byte[] buffer) { return Read(buffer, 0, buffer.Length); }

		public int Read(byte[] buffer, int offset, int count)
		{
			if (entryStream == null)
				return -1;
			int n = entryStream.Read(buffer, offset, count);
			return n == 0 ? -1 : n;
		}

		public void Close()
		{
			if (closed)
				return;
			closed = true;
			input.Dispose();
		}

		protected override void Dispose(bool disposing) { Close(); }

		sealed class BoundedStream : Stream
		{
			readonly Stream inner;
			long left;
			public BoundedStream(Stream inner, long length) { this.inner = inner; left = length; }
			public override int Read(byte[] buffer, int offset, int count)
			{
				if (left <= 0)
					return 0;
				int n = inner.Read(buffer, offset, (int)Math.Min(count, left));
				if (n < 0 || n > count)
					n = 0;
				left -= n;
				return n;
			}
			public override bool CanRead { get { return true; } }
			public override bool CanSeek { get { return false; } }
			public override bool CanWrite { get { return false; } }
			public override long Length { get { throw new NotSupportedException(); } }
			public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
			public override void SetLength(long value) { throw new NotSupportedException(); }
			public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		}
	}

	public class ZipException : Java.IO.IOException
	{
		public ZipException(string message) : base(message) { }
	}

	/// <summary>Writes a zip file entry by entry (through System.IO.Compression.ZipArchive).</summary>
	public class ZipOutputStream : Java.Lang.Object
	{
		readonly System.IO.Compression.ZipArchive archive;
		Stream entryStream;
		bool closed;

		public ZipOutputStream(Stream output) { archive = new System.IO.Compression.ZipArchive(output, System.IO.Compression.ZipArchiveMode.Create, false); }

		public void PutNextEntry(ZipEntry e)
		{
			CloseEntry();
			// The entry's Time and Size are ignored, and the archive stamps the entry with the
			// current time.
			entryStream = archive.CreateEntry(e.Name).Open();
		}

		public void CloseEntry()
		{
			entryStream?.Dispose();
			entryStream = null;
		}

		public void Write(byte[] buffer) { Write(buffer, 0, buffer.Length); }

		public void Write(byte[] buffer, int offset, int count)
		{
			if (entryStream == null)
				throw new ZipException("no current ZIP entry");
			entryStream.Write(buffer, offset, count);
		}

		public void Flush() { }

		public void Close()
		{
			if (closed)
				return;
			closed = true;
			CloseEntry();
			archive.Dispose();
		}

		protected override void Dispose(bool disposing) { Close(); }
	}
}
