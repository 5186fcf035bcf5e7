/*
 * Declares cGdLog, an empty class whose constructor does nothing.
 */
namespace DTM
{
    public class cGdLog
    {
        public cGdLog()
        {

        }
    }
}
