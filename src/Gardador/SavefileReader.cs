/*
 * Reads save files by name, resolving paths through SavefileService and reading through
 * SystemIOSavedata.
 */
namespace Gardador
{
    public static class SavefileReader
    {
        public static byte[] Read(string fileName)
        {
            var fullPath = SavefileService.GetFullPath(fileName);

            return SystemIOSavedata.Read(fullPath);
        }

        /// <summary>
        /// Fills buff with up to size bytes of the file.
        /// </summary>
        public static bool Read(byte[] buff, string fileName,int size)
        {
            var fullPath = SavefileService.GetFullPath(fileName);
            
            return SystemIOSavedata.Read(buff,fullPath,size);
        }
    }
}
