/*
 * Declares an enemy action's start hook, per-update hook, completion check with an out result, and
 * end hook.
 */
namespace Gardador.SBW
{
    public interface IEnemyAction
    {
        void OnActionStart();
        void OnActionUpdate();
        bool IsActionCompleted(out bool result);
        void OnActionEnd();
    }
}
