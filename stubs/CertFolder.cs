// Stand-in for a key device's certificate store: the certificates (PFX with their private keys, or
// public .cer/.pem files) in the folder that the setting StubCertFolder names, relative to the
// application folder unless rooted. PFX files open with the password in the setting StubCertPassword.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace StandIns
{
    public static class CertFolder
    {
        public static string Path
        {
            get
            {
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["StubCertFolder"] ?? "certs");
            }
        }

        public static List<X509Certificate2> Certificates()
        {
            List<X509Certificate2> certs = new List<X509Certificate2>();
            if (!Directory.Exists(Path))
            {
                return certs;
            }
            foreach (string file in Directory.GetFiles(Path))
            {
                string ext = System.IO.Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".pfx" || ext == ".p12")
                {
                    certs.Add(new X509Certificate2(file, ConfigurationManager.AppSettings["StubCertPassword"] ?? "", X509KeyStorageFlags.Exportable));
                }
                else if (ext == ".cer" || ext == ".crt" || ext == ".pem")
                {
                    certs.Add(new X509Certificate2(file));
                }
            }
            return certs;
        }
    }
}
