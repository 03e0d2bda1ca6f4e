<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Title="مدیریت" %>
<script runat="server">
    // The admin start page that the sign-in leads to; like every admin page, it sends a visitor who is not signed in
    // to the sign-in.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["username"] == null)
            Response.Redirect("~/Login.aspx?Req=~/Admin/Default.aspx");
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>خوش آمدید</h2>
</asp:Content>
