/*
 * Result passed to dialog callbacks: whether the dialog was confirmed, and the attached payload.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IDialogMessage
    {
        bool Confirm { get; }

        object PayLoad { get; }

    }
}
