/*
 * Declares a Security enum whose only value is None, and a class with an empty constructor.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    class AccessPointManager
    {
        public enum Security
        {
            None
        }

        public AccessPointManager()
        {
        }
    }
}
