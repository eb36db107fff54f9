using System;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Checks GNSS positions against the accuracy limits of the position settings (2D, 3D and
	/// height standard deviations of the position's quality). Limits apply only while they are
	/// switched on; a limit that is not set (NaN) does not restrict.
	/// </summary>
	internal class QualityGatesInspector : IQualityGatesInspector, IQualityGatesInspectorEvents
	{
		private PositionSettings.LimitSettings m_limits;
		private bool m_bLimitsExceeded;

		public event QualityGatesInspectorEvents.OnLimitsExceededStateMessageEventHandler OnLimitsExceededStateChanged;

		public void Init(ISystemSettings sysSettings)
		{
			PositionSettings positionSettings = (sysSettings != null) ? sysSettings.Get(PositionSettings.Name) as PositionSettings : null;
			m_limits = (positionSettings != null) ? positionSettings.Limits : null;
			Reset();
		}

		public void Reset()
		{
			m_bLimitsExceeded = false;
		}

		public bool CheckLimits(IGNSSPosition pos)
		{
			return CheckAccuracyLimits(pos);
		}

		public bool CheckAccuracyLimits(IGNSSPosition pos)
		{
			bool bOK = true;
			if (m_limits != null && m_limits.IsActive)
			{
				IGNSSPositionQuality quality = pos as IGNSSPositionQuality;
				bOK = quality != null &&
					IsWithin(quality.StdDevPos2D, m_limits.AccuracyLimit2D) &&
					IsWithin(quality.StdDevPos3D, m_limits.AccuracyLimit3D) &&
					IsWithin(quality.StdDevHeight, m_limits.AccuracyLimitHeight);
			}
			if (m_bLimitsExceeded == bOK)
			{
				m_bLimitsExceeded = !bOK;
				if (OnLimitsExceededStateChanged != null)
					OnLimitsExceededStateChanged(m_bLimitsExceeded);
			}
			return bOK;
		}

		public bool CheckQualityGates(object Pos)
		{
			return CheckAccuracyLimits((IGNSSPosition)Pos);
		}

		/// <summary>
		/// An unknown accuracy (NaN) does not pass a limit that is set.
		/// </summary>
		private static bool IsWithin(double dValue, double dLimit)
		{
			return double.IsNaN(dLimit) || (!double.IsNaN(dValue) && dValue <= dLimit);
		}
	}
}
