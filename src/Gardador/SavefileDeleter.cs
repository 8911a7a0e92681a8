/*
 * Deletes the named save file from the directory chosen by SavefileService.
 */
namespace Gardador
{
    public static class SavefileDeleter
    {
        public static void Delete(string fileName)
        {
            var fullPath = SavefileService.GetFullPath(fileName);

            SystemIOSavedata.Delete(fullPath);
        }
    }
}
