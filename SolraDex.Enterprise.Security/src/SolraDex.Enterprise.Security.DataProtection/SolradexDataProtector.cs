using System.Security.Cryptography;
using System;
using Microsoft.AspNetCore.DataProtection;
using System.Linq;
using Microsoft.Win32;

namespace SolraDex.Enterprise.Security.DataProtector
{
    public abstract class SolradexDataProtector:ISolradexDataProtector
    {
        protected IDataProtector _protector;
        protected IDataProtectionProvider _provider;
        public abstract int StoreSecret(byte[] key, byte[] IV);
        public abstract int GetSecret(out byte[] key, out byte[] IV, bool doNotCreateKeys);
        public SolradexDataProtector(IDataProtectionProvider provider)
        {            
            _provider = provider;
        }
        public void CreateProtector()
        {            
            // The purpose string feeds key derivation, so changing it makes data protected under
            // the old string unreadable.
            _protector = _provider
                            .CreateProtector("SolraDex.DataProtectorProvider.v1");
        }

        public void SetProtector(IDataProtector protector)
        {
            _protector = protector;            
        }

        internal static bool SubKeyExists(string pathKey)
        {
            var solradexRegistry = Registry.LocalMachine.OpenSubKey(pathKey);
            if (solradexRegistry == null) return false;
            // Both AESKey and AESIV must be present. A subkey holding only one still counts as
            // absent, and a missing path returns false.
            return (solradexRegistry.GetValueNames().Contains("AESKey") && solradexRegistry.GetValueNames().Contains("AESIV"));
        }
    }
}
