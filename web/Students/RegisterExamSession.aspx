<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_RegisterExamSession" Title="ثبت آزمون جلسه" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server">
        <HeaderTemplate><table id="session"><tr><th>تاریخ</th><th>ساعت</th><th>ظرفیت</th><th>ثبت نام شده</th><th>هزینه</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><%# Eval("ExamSession_Date") %></td><td><%# Eval("ExamSession_Time") %></td><td><%# Eval("ExamSession_Capacity") %></td><td><%# Eval("RegCount") %></td><td><%# Eval("ExamCost") %></td></tr></ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:TextBox ID="txtCaptcha" runat="server" />
    <msc:CaptchaControl ID="Captcha1" runat="server" />
    <asp:Button ID="btnReg" runat="server" Text="ثبت نام" OnClick="btnReg_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
