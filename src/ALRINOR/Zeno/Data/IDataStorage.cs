using System;

namespace ALRINOR.Zeno.Data
{
	/// <summary>
	/// Generic read interface for SurveyDevice data storage (minimal functionality).
	/// </summary>
	/// <remarks>
	/// This interface is optimized for its use in ATPS collimation but may be used for other purposes as well.
	/// Especially a seperate senser compensation data storage will make use of this interface.
	/// <br/><br/>
	/// Root data storages are submitted with filename extensions depending on the particular data storage type.
	/// (MDB: (*.mdb), Dictionary: (*.dct), Common Registry: Common registry path key, ... Optional sub data storages cannot be
	/// "cast" into an abstract root storage type (cast into the particular interface/implemetation only). 
	/// Seperate scenarios will be allowed by this approach as opened storages will not provide all functionality in generic
	/// cases.
	/// </remarks>
	interface IDataStorage
	{
		/// <summary>
		///	Returns the name of the currently or last opened storage.
		/// </summary>
		string Name
		{
			// This still holds the last name after Close, so it does not prove the storage is
			// open.
			get;
		}

		/// <summary>
		/// Returns the open state of the data storages.
		/// </summary>
		/// <returns>
		/// Returns true if the storage is open; false if not.
		/// </returns>
		bool IsOpen();

		/// <summary>
		/// Opens a data storage with the specified name.
		/// </summary>
		/// <param name="Name">
		/// First argument of type String: Name of the new storage.
		/// </param>
		/// <returns>
		/// Returns nothing in case of success; throws an exception in case of error.
		/// </returns>
		void Open(string Name);

		/// <summary>
		/// Function for checking if a specific storage exists.
		/// </summary>
		/// <param name="Name">
		///	First argument of type String: Name of the storage to check for.
		/// </param>
		/// <returns>
		/// Returns a boolean indicating that the storage with the specified name exists or not.
		/// </returns>
		bool Exists(string Name);

		/// <summary>
		/// Closes a data storage. 
		/// </summary>
		/// <returns>
		/// Returns nothing.
		/// </returns>
		void Close();
	}
}
