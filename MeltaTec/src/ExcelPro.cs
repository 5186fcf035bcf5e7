/*
 * Declares an internal class with only an empty constructor and no state.
 */
namespace MeltaTec
{
    class ExcelPro
    {
        public ExcelPro()
        {

        }
    }
}
