/*
 * State of an item's file, Changed or Missing, with NotSet as zero.
 * IBridgedColorConditionsProvider reports its bridged item's status with this.
 */
namespace WelroLio.Core.ColorObjects
{
    public enum ItemFileStatuses
    {
        NotSet = 0,
        Changed,
        Missing,
    }
}
