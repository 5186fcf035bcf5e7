/*
 * Static efuse read and write entry points that each return false.
 */
using System.Windows.Forms;

namespace DTM
{
    public class cEfusePro
    {

        public static bool EfuseRead()
        {
            return false;
        }

        public static bool EfuseWrite()
        {
            return false;
        }
    }
}
