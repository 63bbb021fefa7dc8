// the names are the product ids
public enum SpecialIapType
{
    adsFree,
    fullVersionUpgrade
}
