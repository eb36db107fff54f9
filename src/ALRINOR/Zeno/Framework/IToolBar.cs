namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IToolBar
	/// </summary>
	public interface IToolBar:IToolContainer
	{
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get;}
	}
}
