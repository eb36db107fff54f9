namespace ALRINOR.Zeno.Data
{
	/// <summary>
	/// Generic read interface for data storage providing functionality for finding and reading data records.
	/// </summary>
	/// <remarks>
	/// Implementations hand over the read data records as parameter.
	/// </remarks>
	/// <typeparam name="T">Type of the find argument.</typeparam>
	/// <typeparam name="R">Type of the data record.</typeparam>
	interface IDataStorageReader<T, R>
	{
		/// <summary>
		/// Finds a record of a data storage.  
		/// </summary>
		/// <param name="Type">
		/// First argument of type &lt;T&gt;: Data record type. Optional variants to be submitted
		/// by corresponding data storage type.
		/// </param>
		/// <param name="DataRecord">
		/// Second argument of type &lt;R&gt;: Reference address of a data record. Contains the record sutable for the 
		/// requested record type.<br/>(Provide for each call!)
		/// </param>
		/// <returns>
		/// Returns a boolean indicating success or failure.
		/// </returns>
		bool FindFirst(T Type, out R DataRecord);

		/// <summary>
		/// Finds the next record of a data storage.  
		/// </summary>
		/// <param name="DataRecord">
		/// First argument of type &lt;R&gt;: Data record (same data record as used for FindFirst())<br/>
		/// Contains the address of a data record. Contains the record sutable for the 
		/// requested record type.<br/>
		/// As implementations hand over the finding key(s) in the data record (same instance should be used), no other
		/// arguments are required.<br/>(Provide for each call, same as FindFirst()!)
		/// </param>
		/// <returns>
		/// Returns a boolean indicating success or failure.
		/// </returns>
		bool FindNext(out R DataRecord);

		/// <summary>
		/// Reads the first record of a data storage.  
		/// </summary>
		/// <param name="DataRecord">
		/// First argument of type &lt;R&gt;: Data record (same data record as used for FindFirst()).<br/>
		/// Contains the address of a data record. Contains the record sutable for the 
		/// requested record type.<br/>(Provide for each call, same as FindFirst()!)
		/// </param>
		/// <returns>
		/// Returns a boolean indicating success or failure.
		/// </returns>
		bool ReadFirst(out R DataRecord);

		/// <summary>
		/// Reads the next record of a data storage.  
		/// </summary>
		/// <param name="DataRecord">
		/// First argument of type &lt;R&gt;: Data record (same data record as used for FindFirst()).<br/>
		/// Contains the address of a data record. Contains the record sutable for the 
		/// requested record type.<br/>
		/// As implementations hand over the finding key(s) in the data record (same instance should be used), no other
		/// arguments are required.<br/>(Provide for each call, same as FindFirst()!)
		/// </param>
		/// <returns>
		/// Returns a boolean indicating success or failure.
		/// </returns>
		bool ReadNext(out R DataRecord);
	}
}
