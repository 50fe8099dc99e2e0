/*
 * Plain mutable record pairing an AVB support flag with a 64-bit interface identifier.
 */
namespace DrasaZa;

internal class AvbIntefaceInfo
{
    public bool IsAvbSupported
    {
        get;
        set;
    }

    public ulong InterfaceId
    {
        get;
        set;
    }
}
