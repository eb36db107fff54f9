/*
 * Inserts bytes into the middle of a seekable destination stream. Seeking to an offset copies
 * everything from that offset to the end into an in-memory cache. Later writes go straight to the
 * destination at that offset, overwriting those bytes, and Flush or Close writes the cached tail
 * back after them. MoveToInsertionPosition finds a UTF-8 marker and seeks just past it, so the
 * usual order is construct, locate or seek, write, then close.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;

namespace ALRINOR.Zeno.AppCore
{
	/// <summary>
	/// inserts a stream into the original stream at a specific position
	/// </summary>
	internal class InsertionStream:Stream
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private Stream m_destinationStream;
		private Stream m_cache;
		private byte[] m_buffer = new byte[4048];

		public InsertionStream(Stream destinationStream)
		{
			m_destinationStream = destinationStream;
            m_cache = new MemoryStream(m_buffer.Length);
		}

		/// <summary>
		/// Scans only the first toSearchLength bytes and returns the index just past the first
		/// match, or -1 if there is none; for buffer "abcde", toFind "cd" and length 5, the match
		/// at index 2 gives 4.
		/// </summary>
		public static int IndexOfSequence(byte[] buffer, byte[] toFind, int toSearchLength)
		{
			int i = 0;
			int j = 0;

			for (i = 0; i + toFind.Length <= toSearchLength; i++)
			{
				bool found = true;
				for (j = 0; j < toFind.Length; j++)
				{
					if (buffer[i + j] != toFind[j])
					{
						found = false;
						break;
					}
				}
				if (found)
				{
					return i + j;
				}
			}
			return -1;
		}

		public void MoveToInsertionPosition(string insertionString)
		{
			int len = 0;
			byte[] toFind = Encoding.UTF8.GetBytes(insertionString);
			while ((len = m_destinationStream.Read(m_buffer, 0, m_buffer.Length)) > 0)
			{
				int index = IndexOfSequence(m_buffer, toFind, len);
				if (index >= 0)
				{
					// Turns the chunk-relative end of the match into an absolute position; setting
					// Position calls Seek, which caches the tail from there.
					Position = m_destinationStream.Position - len+index;
					break;
				}
				// When this chunk holds no match, steps back toFind.Length - 1 bytes so that a
				// marker split across two reads is found in the next one; a 5-byte marker rewinds
				// 4 bytes.
				if (len >= toFind.Length)
				{
					m_destinationStream.Position -= toFind.Length - 1;
				}
			}
		}

		public override void Flush()
		{
			m_cache.Position = 0;
			int len = 0;
			while ((len = m_cache.Read(m_buffer, 0, m_buffer.Length)) > 0)
			{
				m_destinationStream.Write(m_buffer, 0, len);
				log.Debug("writing to endStream");
				log.Debug(Encoding.UTF8.GetString(m_buffer, 0, len));
			}
			// Truncating the cache makes a second Flush write nothing.
			m_cache.SetLength(0);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotImplementedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			if (origin!=SeekOrigin.Begin)
			{
				throw new NotSupportedException("only seeking from begin is supported");
			}
            m_destinationStream.Position = offset;
            int len = 0;
			m_cache.SetLength(0);
			while ((len = m_destinationStream.Read(m_buffer, 0, m_buffer.Length)) > 0)
			{
			    m_cache.Write(m_buffer, 0, len);
                log.Debug("writing to buffer");
                log.Debug(Encoding.UTF8.GetString(m_buffer, 0, len));
			}
            m_destinationStream.Position = offset;
            return offset;
        }

		public override void SetLength(long value)
		{
			throw new NotImplementedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			m_destinationStream.Write(buffer, offset, count);
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return m_destinationStream.Length+m_cache.Length; }
		}

		public override long Position
		{
			get { return  m_destinationStream.Position; }
			set
			{
				Seek(value, SeekOrigin.Begin);
			}
		}

		public override void Close()
		{
            Flush();
			m_destinationStream.Close();
		    m_cache.Close();
			base.Close();
		}
	}
}
