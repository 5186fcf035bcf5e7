/*
 * Declares ExcelInterfaceEx, whose only member is an empty constructor.
 */
namespace MeltaTec
{
    public class ExcelInterfaceEx
    {
        public ExcelInterfaceEx()
        {
        }
    } 
}
