namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// An entry of a choice list: the text shown and the value it stands for.
	/// </summary>
	public class ListItem
	{
		public ListItem()
		{
		}

		public ListItem(object value, string strDisplayText)
		{
			Value = value;
			DisplayText = strDisplayText;
		}

		public string DisplayText { get; set; }

		public object Value { get; set; }

		public override string ToString()
		{
			return DisplayText;
		}
	}
}
