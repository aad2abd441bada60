/*
 * Carries database connection details and packs them into a Base64 token. GetEncode serializes the
 * object to JSON and passes it to EncryptString. EncryptString derives a key from a fixed
 * passphrase and encrypts with Rijndael in CBC mode under a fixed IV, so equal credentials always
 * give an equal token.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.IO;
using System.Text;

namespace BusinessLogic
{
    public class dbCredentials
    {
        public LorbenexDBType dbType { get; set; }
        public string dbServer { get; set; }
        public string dbName { get; set; }
        public string dbUser { get; set; }
        public string dbPwd { get; set; }
        public string locId { get; set; }
        public bool IsAPI { get; set; }
        /// <summary>
        /// A private field, so the serializer leaves it out; the JSON holds only the public
        /// properties.
        /// </summary>
        JavaScriptSerializer js = new JavaScriptSerializer();
        public string GetEncode()
        {
            string cryptPhrase = EncryptString(js.Serialize(this));
            return cryptPhrase;
        }
        private static string EncryptString(string plainText)
        {
            var initVectorBytes = Encoding.UTF8.GetBytes("YOUR_IV_16_CHARS");

            string passPhrase = "YOUR_DB_KEY_PASSWORD";
            // 256 bits gives keysize / 8 = 32 key bytes.
            int keysize = 256;

            var password = new PasswordDeriveBytes(passPhrase, null);
            var keyBytes = password.GetBytes(keysize / 8);

            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // Writes the padded last block; calling ToArray before this would drop it.
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(cipherTextBytes);
        }
    }
}
