<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendMsgToStudents" Title="پیام به دانش آموزان" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" DisplaySideBar="false" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick"
        StartNextButtonText="بعدی" StepNextButtonText="بعدی" StepPreviousButtonText="قبلی" FinishPreviousButtonText="قبلی" FinishCompleteButtonText="ارسال">
        <HeaderTemplate>
            <asp:LinkButton ID="BarButton0" runat="server" ToolTip="WizardStep0" CssClass="currentStep" OnClick="Step_Click" Text="شروع" />
            <asp:LinkButton ID="BarButton1" runat="server" ToolTip="WizardStep1" CssClass="nextStep" OnClick="Step_Click" Text="کلاس" />
            <asp:LinkButton ID="BarButton2" runat="server" ToolTip="WizardStep2" CssClass="nextStep" OnClick="Step_Click" Text="دانش آموزان" />
            <asp:LinkButton ID="BarButton3" runat="server" ToolTip="WizardStep3" CssClass="nextStep" OnClick="Step_Click" Text="پیام" />
        </HeaderTemplate>
        <WizardSteps>
            <asp:WizardStep ID="WizardStep0" runat="server"><p>ارسال پیام به دانش آموزان یک کلاس</p></asp:WizardStep>
            <asp:WizardStep ID="WizardStep1" runat="server">
                <asp:DropDownList ID="ddlSchool" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlTeachers" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTeachers_SelectedIndexChanged" />
                <div id="errBox" runat="server" visible="false">کلاس را انتخاب کنید</div>
                <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
                    <ItemTemplate><div><%# Eval("ClassTitle") %> - <%# Eval("LevelName") %> - <%# Eval("TeacherName") %>
                        <asp:LinkButton ID="lnkSelect" runat="server" CommandName="SelectClass" CommandArgument='<%# Eval("ClassCode") %>' Text="انتخاب" /></div></ItemTemplate>
                </asp:Repeater>
                <pg:PagingControl ID="Paging1" runat="server" OnClick="Paging_Click" />
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server">
                <div id="errBoxNoSelect" runat="server" visible="false">دانش آموزی انتخاب نشده است</div>
                <asp:Repeater ID="Repeater3" runat="server">
                    <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_CheckedChanged" Text="همه" /></HeaderTemplate>
                    <ItemTemplate><div><asp:CheckBox ID="chkSelect" runat="server" /> <%# Eval("FName") %> <%# Eval("LName") %>
                        <asp:HiddenField ID="hiddenNCode" runat="server" Value='<%# Eval("NCode") %>' />
                        <asp:HiddenField ID="hiddenStdCode" runat="server" Value='<%# Eval("StdCode") %>' />
                        <asp:HiddenField ID="hiddenGroupID" runat="server" Value='<%# Eval("GroupID") %>' /></div></ItemTemplate>
                </asp:Repeater>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep3" runat="server">
                <p>عنوان: <asp:TextBox ID="txtSubject" runat="server" /></p>
                <p>متن: <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /></p>
                <asp:FileUpload ID="FileUpload1" runat="server" />
            </asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBox2" runat="server"><asp:Label ID="lblmessage" runat="server" /></div>
</asp:Content>
