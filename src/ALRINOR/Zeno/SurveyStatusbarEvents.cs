/*
 * Declares the parameterless handler signature for status-bar-closed notices; the abstract class
 * only scopes that delegate.
 */
namespace ALRINOR.Zeno
{
    public abstract class SurveyStatusbarEvents
    {
        public delegate void OnStatusbarClosedEventHandler();

        protected SurveyStatusbarEvents()
        {
        }
    }
}
