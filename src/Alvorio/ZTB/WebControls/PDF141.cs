/*
 * Supplies the page markup for an ActiveX viewer by emitting its object element with fixed
 * parameters.
 */
using System.Windows.Forms;

using System.Web.UI.WebControls;

namespace Alvorio.ZTB.WebControls
{
    public partial class EpDocShowCtl
    {
        /// <summary>
        /// AXObject 中的对象AXObjectNet.dll     
        /// </summary>
        public partial class PDF141 : AbstractDoc, IPdf
        {
            /// <summary>
            /// PDFTip is HTML-encoded into the hidden PDFObjTip field, so quotes or angle brackets
            /// cannot break the value attribute; Width and Height go into inline CSS.
            /// </summary>
            public override string CreateObjScript(EpDocShowCtl parent, Unit Width, Unit Height)
            {
                return @"<object id =" + parent.ObjId + " " +
                   @"classid='CLSID:BF9152BD-49AE-4731-A5E4-7DFDCA31B4FB' style='width:" + Width + @";height:" + Height + @"'>
                  <param name='LicenseKey' value='OIBIPIBH'>
                  <param name='ShowType' value='0'> 
                  <param name='SaveAsEnable' value=1></object> " +
                   "<input type='hidden' name='PDFObjTip'  value='" + System.Net.WebUtility.HtmlEncode(parent.PDFTip) + "'> ";
            }
        }
    }
}
