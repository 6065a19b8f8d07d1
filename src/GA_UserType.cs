/// <summary>
/// Holds the USER_TYPE enumeration, which declares one value, SHUA_SHU.
/// </summary>
public static class GA_UserType
{
    public enum USER_TYPE
    {
        SHUA_SHU
    }
}
