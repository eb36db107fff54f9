using System;

namespace ALRINOR.Zeno
{
	/// <summary>
	/// Describes the type of a survey device driver.
	/// </summary>
	public enum SurveyDeviceDriverType
	{
		/// <summary>
		/// Driver has unknown type.
		/// </summary>
		Unknown = 0,

        /// <summary>
		/// Driver implements a Total Station (TPS).
		/// </summary>
		TPS = 1,

		/// <summary>
		/// Driver implements a GNSS Rover (GPS, Glonass, ...).
		/// </summary>
		GNSS = 2,

		/// <summary>
		/// Driver implements an Level.
		/// </summary>
		Level = 4,

		MeasurementDevice = 8
	}


	/// <summary>
	/// Implemented by drivers.
	/// </summary>
	public interface ISurveyDeviceDriver
	{
		/// <summary>
		/// Returns an unique identification for the survey device driver.
		/// </summary>
		Guid ID
		{
			// Drivers are looked up by this ID, so it must stay the same across releases.
			get;
		}

		/// <summary>
		/// Returns the type of the driver.
		/// </summary>
		SurveyDeviceDriverType Type
		{
			// The values are powers of two, so they could be combined later, but a single driver
			// reports one type.
			get;
		}

		/// <summary>
		/// Returns the name of the driver. This name is shown to the user.
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// Returns a description of the driver. The description is shown to the user.
		/// </summary>
		string Description
		{
			get;
		}

		/// <summary>
		/// Returns the manufacturer of the driver. This name is shown to the user.
		/// </summary>
		string Manufacturer
		{
			// This string is shown to the user as it is and is never parsed.
			get;
		}

		/// <summary>
		/// Returns whether the survey device is an integrated part of the system (e.g. ATPS) or not.
		/// </summary>
		/// <returns>
		/// Returns true if the survey device is an integrated part of the system, otherwise false.	
		/// </returns>
		bool IsDeviceEmbedded();

		/// <summary>
		/// Determines if the driver binaries are installed.
		/// In general the return value depends on a lauching technology (Click once, MSI, Feature On Demand, etc).
		/// For example if driver is lauched from click once package, in IsDriverInstalled() we can check
		/// flag from settings which set to TRUE after successful installation of survey device driver.
		/// </summary>
		/// <returns>
		/// Returns true if the driver is installed, otherwise false.
		/// </returns>
		bool IsDriverInstalled();

		/// <summary>
		/// Creates a new survey device object.
		/// </summary>
		/// <returns>A new survey device specified by this driver is returned.</returns>
		ISurveyDevice CreateDevice();
	}
}
