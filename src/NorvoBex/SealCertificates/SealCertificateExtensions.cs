/*
 * Sends a serial number to a URL read from app settings as a UTF-8 POST body, and returns the
 * reply decoded as UTF-8 text.
 */
using System.Configuration;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace NorvoBex.SealCertificates
{
    public class SealCertificateExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string VerifyCerDate(string sn)
        {
            // 生成请求对象和URL
            WebClient httpClient = new WebClient();
            string requestURL = ConfigurationManager.AppSettings["URLFromSn"];

            // The body is p=, then the substr setting, then sn, each followed by a dash: substr X
            // and sn A1 give p=X-A1-.
            string command = "p=" + ConfigurationManager.AppSettings["substr"] + "-" + sn + "-";
            byte[] bytes = Encoding.UTF8.GetBytes(command);

            // 获取所反馈的数据，并输出
            byte[] dataRet;
            using (httpClient)
            {
                dataRet = httpClient.UploadData(requestURL, bytes);
            }

            string response = Encoding.UTF8.GetString(dataRet);

            return response;
        }
    }
}
