using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        #region IPdf接口

        /// <summary>
        /// PDF插件接口
        /// </summary>
        public interface IPdf
        {
            /// <summary>
            /// js脚本内容
            /// </summary>
            string FunctionScript(EpDocShowCtl parent);
            /// <summary>
            /// 如果为IE插件形式则根据PDFTYPE构造生成js对象
            /// 否则直接返回string.Empty即可
            /// </summary>
            System.Text.StringBuilder CreateJSObject();
            /// <summary>
            /// 盖章个数
            /// </summary>
            /// <param name="pdfPath">pdf文件绝对路径</param>
            int GetSealCnt(string pdfPath);

            /// <summary>
            /// 专门判断是否有印章
            /// </summary>
            bool HasSeal(string PDFPath);
            /// <summary>
            /// 获取图片印章String
            /// </summary>
            string GetImgStr(int idx, string strLicenseKey);
            /// <summary>
            /// 获取印章的数量
            /// </summary>
            int GetImgCnt(string strLicenseKey);
            /// <summary>
            /// 签名验签
            /// </summary>
            /// <param name="pdfPath">PDF文档路径</param>
            /// <param name="pin">PIN码</param>
            bool SignCheck(string pdfPath,string pin,string LicenseKey);
            /// <summary>
            /// 获取骑缝章最后日期
            /// </summary>
            string GetQZEndTime(string strLic);
            /// <summary>
            /// 获取PDFSign的信息
            /// </summary>
            Dictionary<string, string> T_PDFSignInfo();
        }

        #endregion
    }
}
