<%@ Page Language="C#" %>
<%@ Import Namespace="AlriLio.BL" %>
<%@ Import Namespace="AlriLio.Controllers" %>
<script runat="server">
    // Lists the products in the visitor's working language (the language cookie, else language 1).
    protected void Page_Load(object sender, EventArgs e)
    {
        Products.DataSource = Product_BL.GetAllProductsList(BelvaNorFrontContext.Current.WorkingLanguage.LangUID);
        Products.DataBind();
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>AlriLio</title>
</head>
<body dir="<%= BelvaNorFrontContext.Current.WorkingLanguage.Rtl ? "rtl" : "ltr" %>">
    <h1><asp:Literal runat="server" Text="<%$ BelvaNorFrontResources: Products.Title %>" /></h1>
    <ul>
        <asp:Repeater ID="Products" runat="server">
            <ItemTemplate>
                <li><%# Eval("ProductName") %>: <%# Eval("Price", "{0:0.00}") %></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
</body>
</html>
