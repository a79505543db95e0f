/*
 * Three banner source values, resource, saved and server, valued 0 to 2.
 */
namespace News
{
    public enum BannerSource
    {
        resource,
        saved,
        server
    }
}
