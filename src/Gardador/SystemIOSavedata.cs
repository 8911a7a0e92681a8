/*
 * Performs the actual file creation, reading and deletion for save files at full paths.
 */
using System.IO;

namespace Gardador
{
    public static class SystemIOSavedata
    {
        public static void Write(string fullPath, byte[] data, long length)
        {
            var directoryPath = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(fullPath))
            {
                // Creates missing parent folders and does nothing when the folder already exists.
                Directory.CreateDirectory(directoryPath);
            }
            
            // Create replaces any existing file, so the file ends up holding exactly length bytes.
            using (var fs=new FileInfo(fullPath).Create())
            {
                fs.Write(data, 0, (int) length);
            }
        }

        public static bool Read(byte[] buff,string fullPath, int size)
        {
            var fileInfo = new FileInfo(fullPath);
            // Reads at most size bytes, fewer if the file is shorter; for example, size 100 on a
            // 60-byte file reads 60.
            long length = size;
            if (fileInfo.Length < length)
            {
                length = fileInfo.Length;
            }

            using (var fs= fileInfo.OpenRead())
            {
                fs.Read(buff,0,(int) length);
            }

            return true;
        }
        
        public static byte[] Read(string fullPath)
        {
            byte[] buff;
            
            var fileInfo = new FileInfo(fullPath);
            using (var fs= fileInfo.OpenRead())
            {
                // The buffer is sized to the whole file at open time.
                buff = new byte[fileInfo.Length];
                fs.Read(buff,0,(int) fileInfo.Length);
            }
            
            return buff;
        }

        public static bool Exists(string fullPath)
        {
            return File.Exists(fullPath);
        }

        public static bool Delete(string fullPath)
        {
            // File.Delete does not throw for a missing file, and this returns true either way.
            File.Delete(fullPath);
            return true;
        }
    }
}
