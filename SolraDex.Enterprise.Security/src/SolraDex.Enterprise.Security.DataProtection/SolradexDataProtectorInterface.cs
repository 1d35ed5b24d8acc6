using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.DataProtection;

namespace SolraDex.Enterprise.Security.DataProtector
{
    /// <summary>
    /// With no access modifier it is internal to this assembly.
    /// </summary>
    interface ISolradexDataProtector
    {
        void CreateProtector();
        void SetProtector(IDataProtector protector);
        int StoreSecret(byte[] key, byte[] IV);
        int GetSecret(out byte[] key, out byte[] IV, bool doNotCreateKeys);
    }
}
