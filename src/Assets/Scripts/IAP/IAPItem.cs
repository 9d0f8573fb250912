/*
 * Declares four IAP item values, numbered 0 to 3 in declaration order.
 */
namespace Assets.Scripts.IAP
{
    public enum IAPItem
    {
        Premium,
        GlobalWarming,
        Booster1,
        Booster2
    }
}
