/*
 * Chooses and holds the save directory, one per Steam user when Steam initializes, and builds full
 * save file paths from it.
 */
using System.IO;
using Steamworks;
using UnityEngine;

namespace Gardador
{
    public static class SavefileService
    {
        public static string savedataDirectory;
        public static bool initialized;

        public static bool Exists(string fileName)
        {
            return File.Exists(SavefileService.GetFullPath(fileName));
        }

        /// <summary>
        /// Runs once; later calls return early because initialized stays true.
        /// </summary>
        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }

            savedataDirectory = GetSavedataDirectory();

            initialized = true;
        }


        public static string GetFullPath(string fileName)
        {
            // Plain concatenation: the directory ends with a slash, and before Initialize it is
            // null, which leaves just fileName.
            return savedataDirectory + fileName;
        }
        

        public static string GetSavedataDirectory()
        {
            SteamManager.TryInitialize();
            
            if (SteamManager.Initialized)
            {
                CSteamID userId = SteamUser.GetSteamID();
                // Each Steam user ID gets its own folder.
                return $"{Application.persistentDataPath}/Steam/Save/{userId}/";
            }
            else
            {
                return Application.persistentDataPath + "/Save/";
            }
        }


        public static void Update()
        {
        }
    }
}
