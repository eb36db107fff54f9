/*
 * Pairs a value of any type with its display label for a spinner; ToString returns the label, so
 * list controls show Text.
 */
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class TypeSelectionItem<T> : ISpinnerItem
    {
        public TypeSelectionItem(T value, string textValue)
        {
            Value = value;
            Text = textValue;
        }

        public T Value { get; set; }

        public override string ToString()
        {
            return this.Text;
        }

        public string Text { get; set; }
    }
}
