/*
 * Holds a certificate's type, common name and a string payload, and the payload is reached only
 * through GetLabel and SetLabel rather than through a property.
 */
using System.Web;

namespace CertificateModels
{
    internal class CertificateRecord
    {
        private int certType;

        private string commonName;

        /// <summary>
        /// Stored as a string, not bytes, and GetLabel returns whatever SetLabel last received,
        /// null included.
        /// </summary>
        private string certBinaryData;

        //
        // 摘要:
        //     证书类型：1 - 代表个人证书 2 - 代表机构证书
        public int CertType
        {
            get
            {
                return certType;
            }
            set
            {
                certType = value;
            }
        }

        //
        // 摘要:
        //     证书的Common Name
        public string CommonName
        {
            get
            {
                return commonName;
            }
            set
            {
                commonName = value;
            }
        }

        //
        // 摘要:
        //     证书二进制文件
        public string GetLabel()
        {
            return certBinaryData;
        }

        /// <summary>
        /// Overwrites any earlier value as given.
        /// </summary>
        public void SetLabel(string data)
        {
            certBinaryData = data;
        }
    }
}
