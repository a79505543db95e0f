/*
 * Two environment values, Sandbox and Production, backed by 0 and 1.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    };
}
