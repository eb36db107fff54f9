using System;
using System.Collections.Generic;
using Android.Media;
using System.IO;

namespace ALRINOR.Zeno.Devices
{
    /// <summary>
    /// Unit conversion for depths and lengths, and the cached GNSS antenna list.
    /// </summary>
    internal class Utilities
    {
        #region fields

        /// <summary>
        /// File to open antenna configurations
        /// </summary>
        const string c_strAntennaFile = "list.ant";

        /// <summary>
        /// This object is used for logging.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Unit\Dimension-Objekt für das Handling von Längeneinheiten für WGS84
        /// </summary>
        private static ALRINOR.Zeno.SpatialReferences.IScalarReference m_unitOfDepthFeets;

        /// <summary>
        /// Unit\Dimension-Objekt für das Handling von Längeneinheiten für WGS84
        /// </summary>
        private static ALRINOR.Zeno.SpatialReferences.IScalarReference m_unitOfDepthMeters;

        /// <summary>
        /// Unit\Dimension-Objekt für das Handling von Längeneinheiten für WGS84
        /// </summary>
        private static ALRINOR.Zeno.SpatialReferences.IScalarReference m_unitOfDepthInches;

        /// <summary>
        /// Unit\Dimension-Objekt für das Handling von Längeneinheiten für WGS84
        /// </summary>
        private static ALRINOR.Zeno.SpatialReferences.IScalarReference m_unitOfDepthCentimeters;

        /// <summary>
        /// Antenna File caching.
        /// </summary>
        private static GNSS.GNSSAntennaFile m_GNSSAntennaFile;

        /// <summary>
        /// Directory seperator.
        /// </summary>
        private static string m_strDirSep = Path.DirectorySeparatorChar.ToString();

        #endregion

        #region properties

        /// <summary>
        /// Built on first access and then reused for the rest of the process.
        /// </summary>
        internal static GNSS.GNSSAntennaFile AntennaFile
        {
            get
            {
                if (m_GNSSAntennaFile == null)
                {
                    // With '/' as separator this gives "<data folder>/./Alrinor
                    // Valleren/Zeno/GNSS/list.ant"; the "." segment names the data folder itself.
                    string path = String.Format("{0}{1}.{1}Alrinor Valleren{1}Zeno{1}GNSS{1}{2}", new String[] { SystemUtilities.SysUtil.ApplicationDataFolder, m_strDirSep, c_strAntennaFile });
                    Stream source = null;
                    Stream target = null;
                    try
                    {
                        // The packaged list is copied only when no file exists yet, so an existing
                        // file is never overwritten.
                        if (!File.Exists(path))
                        {
                            source = Android.App.Application.Context.Assets.Open(c_strAntennaFile);
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                            target = File.Create(path);
                            source.CopyTo(target);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }
                    finally
                    {
                        // Both streams are closed here, before the file is opened again below, so
                        // the copy is complete on disk when it is read.
                        if (source != null) source.Close();
                        if (target != null) target.Close();
                    }
                    // Reached even when the copy failed; that error is only logged.
                    m_GNSSAntennaFile = new GNSS.GNSSAntennaFile(path);
                }
                return m_GNSSAntennaFile;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Convert a value between two <see cref="T:ALRINOR.Zeno.Measuring.MeasurementUnit" />.
        /// </summary>
        /// <param name="dVal">Value to convert.</param>
        /// <param name="eSrcUnit">Unit of the value.</param>
        /// <param name="eTgtUnit">Unit to convert to.</param>
        /// <returns>Converted value.</returns>
        internal static double ConvertValue(double dVal, ALRINOR.Zeno.Measuring.MeasurementUnit eSrcUnit, ALRINOR.Zeno.Measuring.MeasurementUnit eTgtUnit)
        {
            // Foot-inch values use the integer part as feet and the first two decimals as inches,
            // so 5.06 means 5 ft 6 in. NaN and equal units come back unchanged.
            try
            {
                if (!double.IsNaN(dVal) && (eSrcUnit != eTgtUnit))
                {
                    if (eSrcUnit == ALRINOR.Zeno.Measuring.MeasurementUnit.FeetInches)
                    {
                        // round integer part of the value sample 1--> 1.01 or -1 --> -1.01
                        double preRoundedVal = dVal > 0 ? Math.Floor(dVal) : Math.Ceiling(dVal);
                        // Foot-inch to decimal feet: 5.06 gives 5 + 6 / 12 = 5.5, and -5.06 gives
                        // -5.5. Rounding to 8 decimals removes noise left by splitting off the
                        // fraction.
                        dVal = Math.Round(((long)dVal) + (((dVal - preRoundedVal) * 100) / 12), 8);
                    }

                    // FootInch is converted as Foot on both sides; the notation is handled only in
                    // the steps before and after.
                    dVal = GetUnitOfDepth(eSrcUnit != ALRINOR.Zeno.Measuring.MeasurementUnit.FeetInches ? eSrcUnit : ALRINOR.Zeno.Measuring.MeasurementUnit.Feet).Convert(dVal, GetUnitOfDepth(eTgtUnit != ALRINOR.Zeno.Measuring.MeasurementUnit.FeetInches ? eTgtUnit : ALRINOR.Zeno.Measuring.MeasurementUnit.Feet));

                    if (eTgtUnit == ALRINOR.Zeno.Measuring.MeasurementUnit.FeetInches)
                    {
                        // round integer part of the value sample 1--> 1.08333333
                        double preRoundedVal = dVal > 0 ? Math.Floor(dVal) : Math.Ceiling(dVal);
                        // Decimal feet to foot-inch: 5.5 gives 5 + 0.5 × 12 / 100 = 5.06, and
                        // 1.08333333 gives 1.01.
                        dVal = Math.Round(((long)dVal) + (((dVal - preRoundedVal) * 12) / 100), 8);
                    }
                }
            }
            catch (Exception ex)
            {
                // The value is returned as it stood when the error occurred, which after a
                // FootInch source is already in decimal feet.
                log.Error(ex);
            }

            return dVal;
        }

        /// <summary>
        /// Retrieves the <see cref="T:ALRINOR.Zeno.SpatialReferences.IScalarReference" /> object for the specified <see cref="T:ALRINOR.Zeno.Measuring.MeasurementUnit" />.
        /// </summary>
        /// <param name="eType">The <see cref="T:ALRINOR.Zeno.Measuring.MeasurementUnit" /> the <see cref="T:ALRINOR.Zeno.SpatialReferences.IScalarReference" /> object should be for.</param>
        /// <returns>The <see cref="T:ALRINOR.Zeno.SpatialReferences.IScalarReference" /> object for the specified <see cref="T:ALRINOR.Zeno.Measuring.MeasurementUnit" />.</returns>
        private static ALRINOR.Zeno.SpatialReferences.IScalarReference GetUnitOfDepth(ALRINOR.Zeno.Measuring.MeasurementUnit eType)
        {
            // Only Meter, Foot, Inch and Centimeter are mapped; any other unit returns null. Each
            // reference is created once and reused.
            ALRINOR.Zeno.SpatialReferences.IScalarReference scalarRef = null;
            try
            {
                switch (eType)
                {
                    case ALRINOR.Zeno.Measuring.MeasurementUnit.Meters:
                        if (m_unitOfDepthMeters == null)
                        {
                            m_unitOfDepthMeters = new ALRINOR.Zeno.SpatialReferences.ScalarReferenceFactoryClass().GetScalarReferenceByType((int)ALRINOR.Zeno.SpatialReferences.alrinorScalarReferenceType.alrinorUnitMeters);
                        }
                        scalarRef = m_unitOfDepthMeters;
                        break;
                    case ALRINOR.Zeno.Measuring.MeasurementUnit.Feet:
                        if (m_unitOfDepthFeets == null)
                        {
                            m_unitOfDepthFeets = new ALRINOR.Zeno.SpatialReferences.ScalarReferenceFactoryClass().GetScalarReferenceByType((int)ALRINOR.Zeno.SpatialReferences.alrinorScalarReferenceType.alrinorUnitInternationalFeet);
                        }
                        scalarRef = m_unitOfDepthFeets;
                        break;
                    case ALRINOR.Zeno.Measuring.MeasurementUnit.Inches:
                        if (m_unitOfDepthInches == null)
                        {
                            m_unitOfDepthInches = new ALRINOR.Zeno.SpatialReferences.ScalarReferenceFactoryClass().GetScalarReferenceByType((int)ALRINOR.Zeno.SpatialReferences.alrinorScalarReferenceType.alrinorUnitInches);
                        }
                        scalarRef = m_unitOfDepthInches;
                        break;
                    case ALRINOR.Zeno.Measuring.MeasurementUnit.Centimeters:
                        if (m_unitOfDepthCentimeters == null)
                        {
                            m_unitOfDepthCentimeters = new ALRINOR.Zeno.SpatialReferences.ScalarReferenceFactoryClass().GetScalarReferenceByType((int)ALRINOR.Zeno.SpatialReferences.alrinorScalarReferenceType.alrinorUnitCentimeters);
                        }
                        scalarRef = m_unitOfDepthCentimeters;
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return scalarRef;
        }

        #endregion

    }
}
