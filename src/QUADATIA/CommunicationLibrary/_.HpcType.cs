/*
 * Declares HpcType as a DeviceType subclass that adds no members.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class HpcType : DeviceType
    {}
}
