using Microsoft.AspNetCore.DataProtection;
using System;
using System.IO;
using System.Security.Cryptography;

namespace SolraDex.Enterprise.Security.DataProtector
{
    public class SolradexDataProtectorFileSystem : SolradexDataProtector
    {
        public SolradexDataProtectorFileSystem(IDataProtectionProvider provider) : base(provider)
        {
        }
        public override int StoreSecret(byte[] key, byte[] IV)
        {
            var tsDir = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"TSEC"));
            var cipheredKey = _protector.Protect(key);
            File.WriteAllText(Path.Combine(tsDir.FullName, "AESKey"), Convert.ToBase64String(cipheredKey));

            var cipheredIV = _protector.Protect(IV);
            File.WriteAllText(Path.Combine(tsDir.FullName, "AESIV"), Convert.ToBase64String(cipheredIV));

            return 0;
        }
        public override int GetSecret(out byte[] key, out byte[] IV, bool doNotCreateKeys)
        {
            var tsDir = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TSEC"));
            if (tsDir.Exists && File.Exists(Path.Combine(tsDir.FullName, "AESKey")) && File.Exists(Path.Combine(tsDir.FullName, "AESIV")))
            {
                var keyFile = Path.Combine(tsDir.FullName, "AESKey");
                var cipheredKeyText = File.ReadAllText(keyFile);
                var cipheredKeyBytes = Convert.FromBase64String(cipheredKeyText);
                key = _protector.Unprotect(cipheredKeyBytes);

                var ivFile = Path.Combine(tsDir.FullName, "AESIV");
                var cipheredIVText = File.ReadAllText(ivFile);
                var cipheredIVBytes = Convert.FromBase64String(cipheredIVText);
                IV = _protector.Unprotect(cipheredIVBytes);

                return 0;
            }

            if (doNotCreateKeys) {
                key = null;
                IV = null;
                return -99;
                }

            using (Aes theAes = Aes.Create())
            {
                key = theAes.Key;
                IV = theAes.IV;
            }

            return StoreSecret(key, IV);
        }
    }
}
