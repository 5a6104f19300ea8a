/*
 * Chooses whether IsBetween counts its bounds; omitting it counts them.
 */
namespace JaldeTec.Framework.Common.Enumerators
{
    public enum RangeEnum
    {
        Inclusive,
        Exclusive
    }
}
