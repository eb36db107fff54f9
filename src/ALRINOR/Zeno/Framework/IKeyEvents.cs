using System;
using Android.Views;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IKeyEvents
	/// </summary>
	public interface IKeyEvents
	{
		/// <summary>
		/// Occurs when [key up].
		/// </summary>
		event EventHandler<View.KeyEventArgs> KeyUp;
	}
}
