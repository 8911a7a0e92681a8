/*
 * Shortcut that returns the first entry of the transform list the finder gives for an id.
 */
using UnityEngine;
namespace Gardador.SBW
{
    public static class IEnemyTransformFinderExtension
    {
        public static Transform FindTransform(this IEnemyTransformFinder finder, EnemyTransformId id)
        {                
            return finder.FindTransformList(id)[0];
        }
    }
}
