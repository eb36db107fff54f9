/*
 * Keeps one read-write file of sync-marked records, appending through Store and scanning for a
 * chosen record type through FindFirst and FindNext. Every call shares the single file stream and
 * its position: Open puts it at the end, a search moves it, and Store writes wherever it is.
 * FindRecord drives the scan with ReadTo. It skips records of other types by the 16-bit value
 * after the marker and hands matching records to their Load. The type remembered by FindFirst is
 * what FindNext continues with, and Close clears it.
 */
using System;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Data;
using System.IO;

namespace ALRINOR.Zeno.Data
{
  internal class MdbDataStorage : IDataStorage, IDataStorageWriter<AlrinorMdbRecord>, IDataStorageReader<MdbRecordType, AlrinorMdbRecord>
  {
    public const byte MDB_MAIN_VERSION = 1;
    public const byte MDB_SUB_VERSION = 7;
    public const byte NUMBER_OF_RECORD_TYPES = 41;
    public const byte HEADER_REC_VERSION = 17;
    public const byte JOB_REC_VERSION = 17;
    public const byte SYSTEM_REC_VERSION = 49;
    public const byte ANTENNA_TYPE_REC_VERSION = 49;
    public const byte MOVING_ANTENNA_HEIGHT_REC_VERSION = 17;
    public const byte DATE_TIME_POS_REC_VERSION = 17;
    public const byte INITIALIZATION_REC_VERSION = 17;
    public const byte POINT_REC_VERSION = 49;
    public const byte GPS_EPHEMERIS_REC_VERSION = 17;
    public const byte SATELLITE_SETTINGS_REC_VERSION = 17;
    public const byte OBSERVATION_REC_VERSION = 33;
    public const byte NEWOBSERVATION_REC_VERSION = 1;
    public const byte GPS_ALMANAC_REC_VERSION = 17;
    public const byte IONOSPHERE_UTC_REC_VERSION = 17;
    public const byte PAGE25_5_REC_VERSION = 17;
    public const byte PAGE25_4_REC_VERSION = 17;
    public const byte CANCELED_POINT_REC_VERSION = 17;
    public const byte OBS_LOG_RATE_REC_VERSION = 17;
    public const byte SURVEY_REC_VERSION = 17;
    public const byte INTERVAL_REC_VERSION = 33;
    public const byte GLONASS_ALMANAC_REC_VERSION = 17;
    public const byte GLONASS_EPHEMERIS_REC_VERSION = 17;
    public const byte GLONASS_CLOCK_INFO_REC_VERSION = 17;
    public const byte GALILEO_EPHEMERIS_REC_VERSION = 1;
    public const byte BEIDOU_EPHEMERIS_REC_VERSION = 1;
    public const byte QZSS_EPHEMERIS_REC_VERSION = 1;

    static byte[] LB2_SYNC = new byte[] { 0x9c, 0xae };
      
    FileStream m_fs;
    string m_strStorageName;
    MdbRecordType m_NextRecordToFind;
    /// <summary>
    /// This array is shared by all instances and filled by CreateIntervalID.
    /// </summary>
    public static byte[] s_byCurrentIntervalID = new byte[6];


    public MdbDataStorage()
    {

    }
    /// <summary>
    /// Returns true only when the named file exists and is empty. Before Open the name is null, and
    /// File.Exists returns false for null, so the result is false.
    /// </summary>
    public bool IsNew()
    {
      if (!Exists(Name))
        return false;
      var fileInfo = new FileInfo(m_strStorageName);
      return fileInfo.Length == 0;
    }
    /// <summary>
    /// Copies the first four bytes of the stream position's in-memory representation into the
    /// shared ID and zeroes the last two. Positions that differ only above those four bytes
    /// therefore give the same ID.
    /// </summary>
    public unsafe void CreateIntervalID()
    {
      Int64 lPos = m_fs.Position;
      var ptr = (byte*)&lPos;
      s_byCurrentIntervalID[0] = ptr[0];
      s_byCurrentIntervalID[1] = ptr[1];
      s_byCurrentIntervalID[2] = ptr[2];
      s_byCurrentIntervalID[3] = ptr[3];
      s_byCurrentIntervalID[4] = 0;
      s_byCurrentIntervalID[5] = 0;
    }
    /// <summary>
    /// Consumes bytes until the whole array has matched in a row, resetting the match count to zero
    /// on any mismatch. On success the stream sits just after the last matched byte; it returns
    /// false for an empty array or at end of stream.
    /// </summary>
    private bool ReadTo(byte[] arrReadTo)
    {
      int nLen = arrReadTo.Length;
      if (nLen == 0)
        return false;
      int nPos = 0;
      int nByte;
      while (nPos < nLen && -1 != (nByte = m_fs.ReadByte()))
      {
        nPos = (arrReadTo[nPos] == (byte)nByte) ? nPos + 1 : 0;
      }
      return (nPos == nLen);
    }
    unsafe private bool FindRecord( MdbRecordType Type, out AlrinorMdbRecord DataRecord)
    {
      DataRecord = null;
      try
      {
        var arrBuffer = new byte[8];
        do
        {
          bool bSyncFound = ReadTo(LB2_SYNC);
          if (bSyncFound == false)
            break;
          UInt16 roll_16 = 0;
          if (m_fs.Read(arrBuffer, 0, 2) != 2)
            break;
          fixed (byte* pData = arrBuffer)
          {
            roll_16 = *(UInt16*)pData;
          }
          if ((byte)m_fs.ReadByte() != (byte)Type)
          {
            // Three bytes have been read since the marker (two for the value, one for the type),
            // so this lands the value's count of bytes after the marker. For example, 40 skips 37
            // more bytes.
            m_fs.Seek(roll_16 - 3, SeekOrigin.Current);
            continue;
          }

          switch (Type)
          {
            case MdbRecordType.AntennaType:
              DataRecord = new AlrinorMdbAntennaTypeRecord();
              break;
          }

          // A matching type with no case above throws here, and the outer catch turns that into a
          // false result.
          if (DataRecord == null)
          {
            throw new Exception("Record read but not implemented");
          }
          // Stepping back five bytes (two marker, two value, one type) returns to the first marker
          // byte, so Load reads the record from its start.
          long lPosToRestore = m_fs.Seek(-5, SeekOrigin.Current);
          try
          {
            DataRecord.Load( m_fs);
          }
          catch
          {
            DataRecord = null;
            long lCurrPos = m_fs.Seek(0, SeekOrigin.Current);
            // If Load failed without moving the stream, this steps past the marker so the next
            // ReadTo cannot match the same one again. Otherwise the scan resumes where Load
            // stopped.
            if (lPosToRestore == lCurrPos)
              m_fs.Seek(2, SeekOrigin.Current);
          }
        } while (DataRecord == null);
      }
      catch
      { }
      return (DataRecord != null);
    }

    #region IDataStorage Members

    public string Name
    {
      get { return m_strStorageName; }
    }



    public bool IsOpen()
    {
      return (m_fs != null);
    }

    public void Open(string Name)
    {
      if (IsOpen() == false)
      {
        this.m_strStorageName = Name;
        // Creates the file if it is missing and moves to its end so that Store appends. A second
        // Open while already open keeps the first file and name.
        this.m_fs = File.Open(m_strStorageName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        m_fs.Seek(0L, SeekOrigin.End);
      }
    }

    public bool Exists(string Name)
    {
      return File.Exists(Name);
    }


    public void Close()
    {
      if (IsOpen())
      {
        m_fs.Close();
        m_fs = null;
        // Clearing the type makes FindNext throw until FindFirst is called again.
        m_NextRecordToFind = MdbRecordType.Unknown;
      }
    }

    public void Flush()
    {
      if (IsOpen() && (m_fs != null))
      {
        m_fs.Flush();
      }
    }

    #endregion
    #region IDataStorageWriter implementation
    public void Store(AlrinorMdbRecord Data)
    {
      if (IsOpen())
      {
        // Writes at the current position, which an earlier search may have moved away from the
        // end.
        Data.Save( this.m_fs);
      }
    }

    #endregion
    #region IDataStorageReader implementation
    public bool FindFirst( MdbRecordType Type,out AlrinorMdbRecord DataRecord)
    {
      if (m_fs == null)
        throw new Exception("Storage not open.");
      DataRecord = null;
      bool bReturn = false;
      try
      {
        m_NextRecordToFind = Type;
        // The search always restarts from the file's beginning, and any exception yields false.
        m_fs.Seek(0, SeekOrigin.Begin);
        bReturn = FindRecord(Type, out DataRecord);
      }
      catch
      {
      }
      return bReturn;
    }

    public bool FindNext(out AlrinorMdbRecord DataRecord)
    {
      if (m_fs == null)
        throw new Exception("Storage not open.");
      if (m_NextRecordToFind == MdbRecordType.Unknown)
        throw new Exception("Record type not initialized. Please call FindFirst before using this method.");
      DataRecord = null;
      bool bReturn = false;
      try
      {
        // Continues from wherever the last search left the stream.
        bReturn = FindRecord(m_NextRecordToFind, out DataRecord);
      }
      catch
      {
      }
      return bReturn;
    }


    public bool ReadFirst(out AlrinorMdbRecord DataRecord)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public bool ReadNext(out AlrinorMdbRecord DataRecord)
    {
      throw new Exception("The method or operation is not implemented.");
    }
    #endregion
  }
}
