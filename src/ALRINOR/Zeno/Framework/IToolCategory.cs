namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IToolCategory
	/// </summary>
	public interface IToolCategory:IToolContainer
	{
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name {get;}
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		string Description {get;}
	}
}
