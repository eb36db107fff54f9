/*
 * Looks up string values by name from static properties of the given types. It searches the types
 * in the order passed and returns the first match. A miss gives the text "Not found" instead of
 * throwing.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.AppCore
{
	public class StaticStringValueProvider : IStringValueProvider
	{
		private List<Type> m_Types;

		public StaticStringValueProvider (params Type[] types)
		{
			m_Types = types.ToList ();
		}

		#region IStringValueProvider implementation

		public string this [string key]
		{
			get
			{
				// TryGetProperty always assigns its out value, so this initial text is overwritten
				// either way.
				string val = "Not found";
				this.TryGetProperty (key, out val);
				return val;
			}
		}

		public bool TryGetProperty (string name, out string result)
		{
			foreach (Type type in this.m_Types)
			{
				if (this.TryGetPropertyInternal (type, name, out result))
				{
					return true;
				}
			}
			result = "Not found";
			return false;
		}

		private bool TryGetPropertyInternal (Type type, string name, out string result)
		{
			try
			{
				// These failures all count as a miss for this type, and the next type is then
				// tried: no such property, an instance property, or a value that is not a string.
				// A property that exists but holds null counts as found and returns null.
				result = (string)type.GetRuntimeProperty (name).GetValue (null);
				return true;
			}
			catch
			{
				result = "Not found";
				return false;
			}
		}

		#endregion

	}
}
