/*
 * Declares ExcelInterface, whose only member is an empty constructor.
 */
namespace MeltaTec
{
    public class ExcelInterface
    {
        public ExcelInterface()
        {
        }
    } 
}
