namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// An entry of a selection list: the value and the text shown for it. A value type, so a default item has a null value.
    /// </summary>
    public struct ListItem
    {
        public ListItem(object value, string strDisplayText)
        {
            Value = value;
            DisplayText = strDisplayText;
        }

        public object Value { get; set; }

        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
