<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="CheckCertificateResult" Title="نتیجه گواهینامه بررسی" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3><%= ViewState["CenterName"] %></h3>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><h4><%# Eval("FName") %> <%# Eval("LName") %> - <%# Eval("NCode") %></h4></ItemTemplate>
    </asp:Repeater>
    <asp:Repeater ID="Repeater2" runat="server" OnItemDataBound="Repeater2_ItemDataBound">
        <ItemTemplate><div><%# Eval("TermName") %> - <%# Eval("LevelName") %> - نمره: <%# Eval("TotalScore") %>
            <asp:HiddenField ID="hRegisterCode" runat="server" Value='<%# Eval("RegisterCode") %>' />
            <asp:HiddenField ID="hSchoolID" runat="server" Value='<%# Eval("SchoolID") %>' />
            <asp:Repeater ID="rptrCertificate" runat="server">
                <ItemTemplate><div><%# Eval("Certificate_FName") %> - شماره: <%# Eval("CertificateRegRel_Number") %></div></ItemTemplate>
            </asp:Repeater></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
