<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_CompleteExamReg" Title="پرداخت هزینه آزمون" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <p>هزینه آزمون: <asp:TextBox ID="txtAmount" runat="server" ReadOnly="true" /></p>
    <p>درگاه: <asp:DropDownList ID="ddlGetWays" runat="server" /></p>
    <asp:Button ID="Button1" runat="server" Text="پرداخت" OnClick="Button1_Click" />
    <div id="errBox2" runat="server"><asp:Label ID="lblmessage" runat="server" /></div>
</asp:Content>
