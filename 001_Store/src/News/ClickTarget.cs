/*
 * Click target values with undef as zero, followed by four named targets valued 1 to 4.
 */
namespace News
{
    public enum ClickTarget
    {
        undef,

        link,
        close,
        facebook,
        news
    }
}
