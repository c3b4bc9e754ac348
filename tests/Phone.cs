using System.Data.Odbc;
using System.Security.Cryptography;
using System.Text;
using DockWalkLib.com;

namespace DockWalkLib.Tests
{
    // The phone's side: encrypts the fields as the phone does, for the seed user of stubs/db/schema.sql.
    static class Phone
    {
        public static readonly string CellNo = Encrypt(256, "4165550123,1234") + "," + Encrypt(128, "32,10");
        public static readonly string App = Encrypt(256, "1,DOCKWALK");

        public static string Encrypt(int size, string text)
        {
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(size.ToString()));
                aes.IV = new byte[16];
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    return System.Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        // First column of the first row, from the database the host's setting names.
        public static object Scalar(string setting, string sql, params object[] values)
        {
            using (OdbcConnection conn = new OdbcConnection(Utilities.GetConnString(setting, null)))
            using (OdbcCommand cmd = new OdbcCommand(sql, conn))
            {
                conn.Open();
                foreach (object value in values) cmd.Parameters.AddWithValue("?", value);
                return cmd.ExecuteScalar();
            }
        }
    }
}
