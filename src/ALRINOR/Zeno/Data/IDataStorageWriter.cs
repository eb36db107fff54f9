namespace ALRINOR.Zeno.Data
{
	/// <summary>
	/// Generic write interface for data storage providing functionality for storing data records.
	/// </summary>
	/// <typeparam name="T">Type of the data record.</typeparam>
	interface IDataStorageWriter<T>
	{
		/// <summary>
		/// Writes all pending data records to the data storage.
		/// </summary>
		void Flush();

		/// <summary>
		/// Stores a data record in the data storage.
		/// </summary>
		/// <param name="DataRecord">The data record to store.</param>
		void Store(T DataRecord);
	}
}
