/*
 * Declares CharactorInfo as a public class in MeltaTec with no members.
 */
namespace MeltaTec
{
    public class CharactorInfo
    {
    }
}
