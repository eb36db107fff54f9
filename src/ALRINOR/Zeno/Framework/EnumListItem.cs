namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// An entry of a choice list that stands for an enum value (kept as its number).
	/// </summary>
	public class EnumListItem
	{
		public EnumListItem(int nBaseValue, string strName)
		{
			BaseValue = nBaseValue;
			Name = strName;
		}

		public int BaseValue { get; private set; }

		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
