/*
 * Three state values, hide, start and full, backed by 0 to 2.
 */
namespace CrossPromo
{
    public enum State
    {
        hide,
        start,
        full
    }
}
