/*
 * Writes save data to a named file under SavefileService's directory through SystemIOSavedata.
 */
namespace Gardador
{
    public static class SavefileWriter
    {
        public static void NotificationWriteStart()
        {

        }


        public static void NotificationWriteEnd()
        {

        }


        /// <summary>
        /// Only the first length bytes of data are written.
        /// </summary>
        public static void Write(string fileName, byte[] data, long length)
        {
            var fullPath = SavefileService.GetFullPath(fileName);
            
            SystemIOSavedata.Write(fullPath, data, length);
        }
    }
}
