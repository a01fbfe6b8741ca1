namespace CYDARA.Network.Requests
{
    /// <summary>
    /// Types of authentication token
    /// </summary>
    public enum TokenTypes
    {
        /// <summary>
        /// SIMPLE is 0, so an uninitialized TokenTypes value is SIMPLE.
        /// </summary>
        SIMPLE = 0,
        SIGNED = 1
    }
}
