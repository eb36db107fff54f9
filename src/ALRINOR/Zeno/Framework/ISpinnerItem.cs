/*
 * Item shown in a spinner; it exposes only its display text.
 */
using System;

namespace ALRINOR.Zeno.Framework
{
    public interface ISpinnerItem
    {
        String Text { get; }
    }
}
