using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.DataProtection.KeyManagement;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Security.Cryptography;

namespace SolraDex.Enterprise.Security.DataProtector
{
    public enum enumProtectorType
    {
        /// <summary>
        /// Passing true makes any reference a compile error, but 0 is still the enum's default
        /// value, which GetProtector rejects.
        /// </summary>
        [Obsolete("Not in use anymore", true)]
        Registry = 0,
        FileSystem = 1
    }

    public static class SolradexDataProtectorFactory
    {
        public static SolradexDataProtector GetProtector(enumProtectorType ProtectorType)
        {
            if (ProtectorType == enumProtectorType.FileSystem)
            {
                var tsDir = GetDirectoryInfo();
                if(!tsDir.Exists)
                {
                    tsDir.Create();
                }

                var services = new ServiceCollection();
                // GetKeyManager must use this same folder and application name so that it sees the
                // key ring this protector uses.
                services.AddDataProtection()
                                        .PersistKeysToFileSystem(tsDir)
                                        .SetApplicationName("DataProtection");

                var serviceProvider = services.BuildServiceProvider();
                var protector = ActivatorUtilities.CreateInstance<SolradexDataProtectorFileSystem>(serviceProvider);
                protector.CreateProtector();
                return protector;
            }

            throw new Exception("Parameter ProtectorType not set or invalid");           
        }

        public static IKeyManager GetKeyManager() 
        {
            // Unlike GetProtector, this never creates the folder.
            var tsDir = GetDirectoryInfo();
            var services = new ServiceCollection();
            services.AddDataProtection()
                                    .PersistKeysToFileSystem(tsDir)
                                    .SetApplicationName("DataProtection");

            var serviceProvider = services.BuildServiceProvider();
            return serviceProvider.GetService<IKeyManager>();
        }

        private static DirectoryInfo GetDirectoryInfo()
        {
            // CommonApplicationData is machine-wide, so every user and process on the host shares
            // these keys.
            return new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TSEC"));
        }
    }
}
