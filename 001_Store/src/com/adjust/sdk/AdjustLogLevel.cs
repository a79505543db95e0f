/*
 * Log levels run from Verbose at 1 up to Assert at 6, with none at zero.
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert
    };
}
