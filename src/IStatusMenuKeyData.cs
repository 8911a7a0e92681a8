/*
 * Holds the string keys that name the status menu's page and modal containers and its views:
 * status, top, ability list, ability set, costume and ready.
 */
namespace Gardador.SBW
{
    public interface IStatusMenuKeyData
    {
        string StatusPageContainerKey { get; }
        string StatusModalContainerKey { get; }
        string StatusViewKey { get; }
        string StatusTopViewKey { get; }
        string AbilityListViewKey { get; }
        string AbilitySetViewKey { get; }
        string CostumeViewKey { get; }
        string StatusReadyViewKey { get; }
    }
}
