<%@ Page Language="C#" %>
<%@ Register Assembly="Program" Namespace="Alvorio.ZTB.WebControls" TagPrefix="ep" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        int type;
        DocCtl.PDFType = int.TryParse(Request.QueryString["type"], out type) ? type : 15;
        DocCtl.CanOpenCloseFile = DocCtl.CanPrintFile = DocCtl.CanSignFile = Request.QueryString["rights"] != "0";
    }
</script>
<!DOCTYPE html>
<html>
<head><title>EpDocShowCtl</title></head>
<body>
<form id="form1" runat="server">
<ep:EpDocShowCtl ID="DocCtl" runat="server" ObjId="DocObj" Width="800" Height="600" PDFTip="Please install the PDF plug-in." />
</form>
</body>
</html>
