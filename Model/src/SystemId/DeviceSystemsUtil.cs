/*
 * Membership test for device systems: a null system matches any other, otherwise both must have
 * equal Ids.
 */
namespace Model.SystemId;

public static class DeviceSystemsUtil
{
    public static bool SystemContainsSystem(this DeviceSystem? system, DeviceSystem other)
    {
        if (system == null)
        {
            return true;
        }

        // other must be non-null here, since its Id is read.
        return system.Id.Equals(other.Id);
    }

    public static bool SystemContainsSystem(this DeviceSystem? system, DeviceSystemInfo other)
    {
        if (system == null)
        {
            return true;
        }

        return system.Id.Equals(other.Id);
    }
}
