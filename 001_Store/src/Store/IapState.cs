/*
 * Purchase states valued 0 to 2, with undef placed last at 3 rather than at zero.
 */
namespace Store
{
    public enum IapState
    {
        available,
        purchased,
        hidden,

        undef
    }
}
