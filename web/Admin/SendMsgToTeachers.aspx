<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendMsgToTeachers" Title="ارسال پیام به اساتید" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" DisplaySideBar="false" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick"
        StartNextButtonText="بعدی" StepNextButtonText="بعدی" StepPreviousButtonText="قبلی" FinishPreviousButtonText="قبلی" FinishCompleteButtonText="ارسال">
        <HeaderTemplate><asp:PlaceHolder ID="HeaderContainer" runat="server">
            <asp:LinkButton ID="BarButton0" runat="server" ToolTip="WizardStep0" OnClick="Step_Click" Text="آموزشگاه" />
            <asp:LinkButton ID="BarButton1" runat="server" ToolTip="WizardStep1" OnClick="Step_Click" Text="اساتید" />
            <asp:LinkButton ID="BarButton2" runat="server" ToolTip="WizardStep2" OnClick="Step_Click" Text="پیام" />
        </asp:PlaceHolder></HeaderTemplate>
        <WizardSteps>
            <asp:WizardStep ID="WizardStep0" runat="server">
                <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
                <asp:TextBox ID="txtSearch" runat="server" />
                <asp:Button ID="btnSearch" runat="server" Text="جستجو" OnClick="btnSearch_Click" />
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep1" runat="server">
                <table id="teachers">
                <asp:Repeater ID="Repeater1" runat="server">
                    <HeaderTemplate><tr><th><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" /></th><th>کد</th><th>نام</th></tr></HeaderTemplate>
                    <ItemTemplate><tr><td><asp:CheckBox ID="chkSelect" runat="server" />
                        <asp:HiddenField ID="hiddenTCode" runat="server" Value='<%# Eval("TeacherCode") %>' /></td>
                        <td><%# Eval("TeacherCode") %></td><td><%# Eval("TeacherFullName") %></td></tr></ItemTemplate>
                </asp:Repeater>
                </table>
                <div id="errBoxNoSelect" runat="server" visible="false">استادی انتخاب نشده است</div>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server">
                موضوع: <asp:TextBox ID="txtSubject" runat="server" />
                متن: <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" />
                <asp:FileUpload ID="FileUpload1" runat="server" />
            </asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBox2" runat="server" visible="false"><asp:Literal ID="lblmessage" runat="server" /></div>
</asp:Content>
