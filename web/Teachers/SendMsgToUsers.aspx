<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMsgToUsers" Title="پیام به مدیران" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" DisplaySideBar="false" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick"
        StartNextButtonText="بعدی" StepNextButtonText="بعدی" StepPreviousButtonText="قبلی" FinishPreviousButtonText="قبلی" FinishCompleteButtonText="ارسال">
        <HeaderTemplate>
            <asp:LinkButton ID="BarButton0" runat="server" ToolTip="WizardStep0" CssClass="currentStep" OnClick="Step_Click" Text="شروع" />
            <asp:LinkButton ID="BarButton1" runat="server" ToolTip="WizardStep1" CssClass="nextStep" OnClick="Step_Click" Text="گیرندگان" />
            <asp:LinkButton ID="BarButton2" runat="server" ToolTip="WizardStep2" CssClass="nextStep" OnClick="Step_Click" Text="پیام" />
        </HeaderTemplate>
        <WizardSteps>
            <asp:WizardStep ID="WizardStep0" runat="server"><p>ارسال پیام به مدیران آموزشگاه</p></asp:WizardStep>
            <asp:WizardStep ID="WizardStep1" runat="server">
                <div id="errBoxNoSelect" runat="server" visible="false">گیرنده ای انتخاب نشده است</div>
                <asp:Repeater ID="Repeater1" runat="server">
                    <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه" /></HeaderTemplate>
                    <ItemTemplate><div><asp:CheckBox ID="chkSelect" runat="server" /> <%# Eval("FullName") %>
                        <asp:HiddenField ID="hiddenUsername" runat="server" Value='<%# Eval("username") %>' /></div></ItemTemplate>
                </asp:Repeater>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server">
                <p>عنوان: <asp:TextBox ID="txtSubject" runat="server" /></p>
                <p>متن: <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /></p>
                <asp:FileUpload ID="FileUpload1" runat="server" />
            </asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBox2" runat="server"><asp:Label ID="lblmessage" runat="server" /></div>
</asp:Content>
