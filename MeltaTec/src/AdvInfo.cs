/*
 * Declares AdvInfo as a public class in MeltaTec with no fields or methods.
 */
using Newtonsoft.Json;

namespace MeltaTec
{
    public class AdvInfo
    {
        
    }
}
