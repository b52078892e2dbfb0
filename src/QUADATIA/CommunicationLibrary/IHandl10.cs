
/*
 * Declares an empty subclass of HpcType that adds no members.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class IHandl10 : HpcType
    {

    }
}
