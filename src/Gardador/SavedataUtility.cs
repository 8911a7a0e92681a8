/*
 * Converts save objects to and from JsonUtility JSON, optionally passing the JSON through the
 * Cryptography class's Base64 AES helpers, and converts strings to bytes. Encrypting yields both a
 * cipher string and a password, and both must be kept to restore the object with
 * FromEncryptString.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Gardador
{
    public static class SavedataUtility
    {
        /// <summary>
        /// Convert json
        /// </summary>
        /// <param name="obj"></param>
        public static string ToJson<T>(T obj)
        {
            // true turns on pretty-printed output.
            return JsonUtility.ToJson(obj , true) ;
        }

        /// <summary>
        /// Convert EncryptString
        /// </summary>
        /// <param name="str"></param>
        public static string ToEncryptString( string str, out string password)
        {
            string cipher = "" ;
            Cryptography.EncryptAesBase64(str, out password, out cipher);
            return cipher ;
        }

        /// <summary>
        /// Convert EncryptString
        /// </summary>
        /// <param name="obj"></param>
        public static string ToEncrypt<T>(T obj, out string password)
        {
            return ToEncryptString(ToJson(obj), out password) ;
        }

        /// <summary>
        /// Convert class
        /// </summary>
        /// <param name="json"></param>
        public static T FromJson<T>( string json )
        {
            return JsonUtility.FromJson<T>( json ) ;
        }

        /// <summary>
        /// Convert class. Overwriting an existing class
        /// </summary>
        /// <param name="json"></param>
        /// <param name="obj"></param>
        public static void FromJsonOverwrite<T>( string json, T obj )
        {
            // Fills the fields of the existing obj instead of creating a new instance.
            JsonUtility.FromJsonOverwrite(json, obj);
        }
        
        /// <summary>
        /// 暗号化された文字列をクラスに変換します
        /// </summary>
        public static T FromEncryptString<T>( string encryptStr , string password )
        {
            string plainText = "" ;
            // The decrypted JSON goes to FromJson, so T must be a type JsonUtility can
            // deserialize.
            Cryptography.DecryptAesBase64( encryptStr , password , out plainText ) ;
            return SavedataUtility.FromJson<T>( plainText ) ;
        }

        public static byte[] StringToByte( string str )
        {
            // Uses Encoding.Default, paired with ByteToString; bytes decode back correctly only
            // under the same encoding.
            return Encoding.Default.GetBytes(str);
        }

        public static string ByteToString( byte[] bytes )
        {
            return Encoding.Default.GetString(bytes);
        }

        public static byte[] StringToBytesBase64(string str)
        {
            // Returns the UTF-8 bytes of str.
            return Encoding.UTF8.GetBytes(str);
        }
    }
}
