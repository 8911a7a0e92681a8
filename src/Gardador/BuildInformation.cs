/*
 * Holds a build's branch, revision and date as an asset loaded from Resources.
 */
using UnityEngine;

namespace Gardador
{
    public class BuildInformation : ScriptableObject
    {
        public static readonly string ResourcePath = "BuildInformation";

        public string branchName;
        public string revision;
        public string date;

        public static readonly string AssetPath = "Assets/Gardador/Resources/BuildInformation.asset";

        public static BuildInformation Load()
        {
            // Yields null when no such asset sits under a Resources folder.
            return Resources.Load<BuildInformation>(ResourcePath);
        }
    }
}
