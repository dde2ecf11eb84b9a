<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<script runat="server">
    protected NorvoBex.CABase CA;

    protected void Page_Load(object sender, EventArgs e)
    {
        int type;
        CA = WelveLio.GetCAInstance(int.TryParse(Request.QueryString["type"], out type) ? type : 208,
            new Dictionary<string, string> { { "BrowserInfo", Request.QueryString["browser"] ?? "ie" } });
    }
</script>
<!DOCTYPE html>
<html>
<head><title>CA client</title></head>
<body>
<% if (CA == null) { %>No CA backend for this type.<% } else { %>
<!-- CA <%= CA.CAType() %>: <%= CA.GetType().FullName %>, IE script: <%= CA.IsIEBrowser %> -->
<%= CA.EpClientObj() %>
<%= CA.EpClientJS() %>
<%= CA.EpClientJS4JS() %>
<% } %>
</body>
</html>
