/*
 * Pairs a file name with its load address, which is kept as text.
 */
namespace MeltaTec
{
    //用于存储文件路径和加载地址
    public class FileInfo
    {
        public string FileName;
        public string  LoadAddr;
 
        public FileInfo (string file_name,string str_load_addr)
        {
            FileName = file_name;
            LoadAddr = str_load_addr;
        }
    }
}
