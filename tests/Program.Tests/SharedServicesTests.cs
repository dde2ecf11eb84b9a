/*
 * Exercises the WelveLio services all backends share: bid-file creation and decryption, SM2 bids
 * of several files, session-key wrapping, index files, machine keys, key presence, SM3, SM4,
 * SHA-1, seal-file I/O and MAC-bound registration strings. The constructor gives each test its own
 * temp folder and selects backend 1. Dispose deletes the folder, and Write puts a text file in it.
 * Many calls answer with strings such as "true" and "false" or with ints, and the assertions fix
 * those exact values.
 */
using NorvoBex;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The CA services every backend shares, through WelveLio on a backend with no device of its own.
    /// </summary>
    public class SharedServicesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tb" + Guid.NewGuid().ToString("N"));

        public SharedServicesTests()
        {
            Directory.CreateDirectory(dir);
            // CAInit sets WelveLio's static backend, so it runs before every test.
            WelveLio.CAInit(1);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static string Unwrap(X509Certificate2 cert, string wrapped)
        {
            // false selects PKCS#1 v1.5 padding rather than OAEP, which must match how the
            // wrapping call encrypted.
            return Encoding.UTF8.GetString(((RSACryptoServiceProvider)cert.PrivateKey).Decrypt(Convert.FromBase64String(wrapped), false));
        }

        [Fact]
        public void BidFileOpensOnlyWithItsKeyAndUnchanged()
        {
            X509Certificate2 cert = TestCerts.Make("CN=Bidder", 0x30, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1));
            string cer = Path.Combine(dir, "bidder.cer");
            File.WriteAllBytes(cer, cert.RawData);
            string org = Write("bid.doc", "technical offer");
            string tb = Path.Combine(dir, "bid.tb");
            string outFile = Path.Combine(dir, "bid.out");

            // Packs the original into the .tb file and returns its session key wrapped to the .cer
            // certificate; unwrapping gives the key EpDecryptFile needs.
            string wrapped = WelveLio.CreateLastTBFile(org, tb, cer, 1, 1, "guid", "glguid", "BD-1", "Section 1", "1.0", "Tender4.0", "doc");
            string sk = Unwrap(cert, wrapped);

            // Dropping the first character and appending x gives a different key of the same
            // length; decryption must fail and write no output file.
            Assert.Equal("false", WelveLio.EpDecryptFile(tb, outFile, sk.Substring(1) + "x", default(WelveLioType.EpCreateTBFileAlgorithm), 0, 1));
            Assert.False(File.Exists(outFile));
            Assert.Equal("true", WelveLio.EpDecryptFile(tb, outFile, sk, default(WelveLioType.EpCreateTBFileAlgorithm), 0, 1));
            Assert.Equal("technical offer", File.ReadAllText(outFile));

            using (ZipArchive zip = ZipFile.Open(tb, ZipArchiveMode.Update))
            {
                byte[] data;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Stream s = zip.GetEntry("file0").Open())
                    {
                        s.CopyTo(ms);
                    }
                    data = ms.ToArray();
                }
                // Flips one bit 20 bytes before the end of file0, and the changed bytes replace
                // the entry while the rest of the archive stays as it was.
                data[data.Length - 20] ^= 1;
                zip.GetEntry("file0").Delete();
                using (Stream s = zip.CreateEntry("file0").Open())
                {
                    s.Write(data, 0, data.Length);
                }
            }
            File.Delete(outFile);
            // Even with the right key, the altered content must be refused and no output left
            // behind.
            Assert.False(WelveLio.EpDecryptFile(tb, outFile, sk, ""));
            Assert.False(File.Exists(outFile));
        }

        [Fact]
        public void SM2BidFileOfSeveralFiles()
        {
            ECPrivateKeyParameters key;
            string cer = Path.Combine(dir, "sm2.cer");
            File.WriteAllBytes(cer, TestCerts.MakeSM2("CN=SM2 Bidder", out key));
            string files = Write("a.doc", "part a") + ";" + Write("b.xls", "part b");
            string tb = Path.Combine(dir, "sm2.tb");

            // The paths are joined by ';' and their count, 2, is passed with them; the Base64
            // result is the session key encrypted to the SM2 certificate, which SM2Engine opens in
            // decrypt mode (Init false).
            byte[] wrapped = Convert.FromBase64String(WelveLio.CreateLastTBFile_SM2(files, 2, tb, cer, 1, 0, "g", "gl", "BD-2", "Section 2", "1.0", "Tender4.0", "doc"));
            SM2Engine engine = new SM2Engine();
            engine.Init(false, key);
            string sk = Encoding.UTF8.GetString(engine.ProcessBlock(wrapped, 0, wrapped.Length));

            string outFile = Path.Combine(dir, "sm2.out");
            // The key argument is ';'-separated, and with wrong before the real key the file still
            // opens.
            Assert.True(WelveLio.EpDecryptFile(tb, outFile, "wrong;" + sk, ""));
            Assert.Equal("part a", File.ReadAllText(outFile));
            // The second file is written beside the first, as outFile plus .1.
            Assert.Equal("part b", File.ReadAllText(outFile + ".1"));
        }

        [Fact]
        public void SessionKeyWrapsToTheCertificateAndNeedsTheDeviceToUnwrap()
        {
            X509Certificate2 cert = TestCerts.Make("CN=Agent", 0x30, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1));
            string cer = Path.Combine(dir, "agent.cer");
            File.WriteAllBytes(cer, cert.RawData);

            Assert.Equal("k3y", Unwrap(cert, WelveLio.GetEncryptSK("k3y", cer)));
            // A missing certificate file gives an empty string instead of an exception.
            Assert.Equal("", WelveLio.GetEncryptSK("k3y", Path.Combine(dir, "missing.cer")));
        }

        [Fact]
        public void IndexFileCarriesTheOriginalAndItsHeader()
        {
            string org = Write("zb.doc", "index");
            string zb = Path.Combine(dir, "x.zb");

            // 1 means the index file was made and -1 that the original is missing; the .zb is a
            // zip with a header.json whose Kind is ZB and the original under file0.
            Assert.Equal(1, WelveLio.EpCreateZBFileMore(org, zb, "zbguid", "user", "pub", "enc", "sig", "sighash", 0, "BD-3", "Section 3", "Unit", "1.0", "Soft", "4.0", "hash", "1", "PF"));
            Assert.Equal(-1, WelveLio.EpCreateBDFile(Path.Combine(dir, "missing.doc"), zb + ".bd", "g", "u", "pub", "sig", "h", "no", "name", "unit", "1", "soft"));
            using (ZipArchive zip = ZipFile.OpenRead(zb))
            {
                Assert.Contains("\"Kind\":\"ZB\"", new StreamReader(zip.GetEntry("header.json").Open()).ReadToEnd());
                Assert.Equal("index", new StreamReader(zip.GetEntry("file0").Open()).ReadToEnd());
            }
        }

        [Fact]
        public void MachineKeyIsMacDiskCpuAndSeed()
        {
            string[] parts = WelveLio.GetCurrentMachineKey2().Split('|');

            Assert.Equal(4, parts.Length);
            // The first part is the address of an interface that is up under /sys/class/net, in
            // upper case with '-' in place of ':'.
            Assert.Contains(parts[0], Directory.GetDirectories("/sys/class/net").Where(d => File.ReadAllText(Path.Combine(d, "operstate")).Trim() == "up").Select(d => File.ReadAllText(Path.Combine(d, "address")).Trim().ToUpperInvariant().Replace(':', '-')));
            Assert.Equal(WelveLio.EpGetHardDiskID(), parts[1]);
            Assert.Equal(WelveLio.EpGetCPUID(), parts[2]);
            // GetCurrentMachineKeyExt is the first three parts, and GetCurrentMachineKey is
            // HashString of the full four-part key.
            Assert.Equal(string.Join("|", parts, 0, 3), WelveLio.GetCurrentMachineKeyExt());
            Assert.Equal(ComFunction.HashString(WelveLio.GetCurrentMachineKey2()), WelveLio.GetCurrentMachineKey());
        }

        [Fact]
        public void KeyPresenceAndDriverVersionFollowTheKey()
        {
            TestCerts.InsertKey("CN=Holder");
            // After InsertKey the key is present and GetDriverVersion("13") gives 3.1.0; after
            // TestCerts.Install() with no certificates they give "false" and an empty string.
            Assert.Equal("true", WelveLio.IsUKIn());
            Assert.Equal("3.1.0", WelveLio.GetDriverVersion("13"));
            TestCerts.Install();
            Assert.Equal("false", WelveLio.IsUKIn());
            Assert.Equal("", WelveLio.GetDriverVersion("13"));
        }

        [Fact]
        public void SM3OfDataAndOfAFile()
        {
            // 64 uppercase hex characters, the 32-byte SM3 digest of abc; SM3File of a file
            // holding the same text must match it.
            Assert.Equal("66C7F0F462EEEDD9D1F2D46BDC10E4E24167C4875CF2F7A2297DA02B8F4BA8E0", WelveLio.SM3Data("abc"));
            Assert.Equal(WelveLio.SM3Data("abc"), WelveLio.SM3File(Write("plain.txt", "abc")));
        }

        [Fact]
        public void SM4FileOpensOnlyWithItsKey()
        {
            string plain = Write("plain.txt", "abc");
            string key = WelveLio.GenRandom_Key(16);
            // Encrypt and decrypt return 1 on success, and a different key makes decryption return
            // -1.
            Assert.Equal(1, WelveLio.SM4EncryptFile(key, plain, plain + ".sm4"));
            Assert.Equal(1, WelveLio.SM4DecryptFile(key, plain + ".sm4", plain + ".back"));
            Assert.Equal("abc", File.ReadAllText(plain + ".back"));
            Assert.Equal(-1, WelveLio.SM4DecryptFile("other", plain + ".sm4", plain + ".bad"));
        }

        [Fact]
        public void HashFileIsTheSha1OfTheFile()
        {
            // 40 uppercase hex characters, the 20-byte SHA-1 of abc.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", WelveLio.HashFile(Write("plain.txt", "abc")));
        }

        [Fact]
        public void SealFileIsWrittenFoundAndDeleted()
        {
            string seal = Path.Combine(dir, "plain.seal");
            // WriteFile decodes Base64 before writing, so AQID becomes the bytes 1,2,3; text that
            // isn't Base64 gives "false".
            Assert.Equal("true", WelveLio.WriteFile(seal, "AQID"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(seal));
            Assert.Equal("true", WelveLio.IsFileExists(seal));
            Assert.Equal("true", WelveLio.DeleteFile(seal));
            Assert.Equal("false", WelveLio.IsFileExists(seal));
            Assert.Equal("false", WelveLio.WriteFile(seal, "not Base64!"));
        }

        [Fact]
        public void RegistrationStringOpensOnlyForItsMac()
        {
            StringBuilder text = new StringBuilder();
            // Encrypted for this machine's GetMACAddr, the text comes back from DecryptEx and also
            // lands in the StringBuilder, with both the default and the UTF-8 overload; encrypted
            // for another MAC, it comes back empty.
            Assert.Equal("licence", WelveLio.DecryptEx(WelveLio.EncryptStr(WelveLio.GetMACAddr(), "licence"), text));
            Assert.Equal("licence", text.ToString());
            Assert.Equal("licence", WelveLio.DecryptEx(WelveLio.EncryptStr(WelveLio.GetMACAddr(), "licence", Encoding.UTF8), new StringBuilder()));
            Assert.Equal("", WelveLio.DecryptEx(WelveLio.EncryptStr("00-00-00-00-00-00", "licence"), new StringBuilder()));
        }
    }
}
