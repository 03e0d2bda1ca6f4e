<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_WaitRegistration" Title="ثبت نام انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divPassInfo" runat="server">رمز ورود شما: <%= ViewState["GuestPassText"] %></div>
    <asp:Image ID="bpm" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" DisplaySideBar="false" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick"
        StartNextButtonText="بعدی" StepNextButtonText="بعدی" StepPreviousButtonText="قبلی" FinishPreviousButtonText="قبلی" FinishCompleteButtonText="ثبت">
        <HeaderTemplate>
            <asp:LinkButton ID="BarButton1" runat="server" ToolTip="WizardStep1" CssClass="currentStep" OnClick="Step_Click" Text="دوره" />
            <asp:LinkButton ID="BarButton2" runat="server" ToolTip="WizardStep2" CssClass="nextStep" OnClick="Step_Click" Text="شرایط" />
            <asp:LinkButton ID="BarButton3" runat="server" ToolTip="WizardStep3" CssClass="nextStep" OnClick="Step_Click" Text="مشخصات" />
            <asp:LinkButton ID="BarButton4" runat="server" ToolTip="WizardStep4" CssClass="nextStep" OnClick="Step_Click" Text="مدارک" />
            <asp:LinkButton ID="BarButton5" runat="server" ToolTip="WizardStep5" CssClass="nextStep" OnClick="Step_Click" Text="پرداخت" />
        </HeaderTemplate>
        <WizardSteps>
            <asp:WizardStep ID="WizardStep1" runat="server">
                <p>ترم جاری: <asp:Label ID="lblCurrTerm" runat="server" /></p>
                <p>ترم: <asp:DropDownList ID="ddlTerms" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" /></p>
                <p>گروه: <asp:DropDownList ID="ddlHighGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
                    مقطع: <asp:DropDownList ID="ddlGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroups_SelectedIndexChanged" /></p>
                <asp:Panel ID="pnlPartner" runat="server">نماینده: <asp:DropDownList ID="ddlPartner" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPartner_SelectedIndexChanged" /></asp:Panel>
                <p>گروه درسی: <asp:DropDownList ID="ddlLevelGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
                    درس: <asp:DropDownList ID="ddlLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" /></p>
                <p>شهریه: <asp:TextBox ID="txtSalary1" runat="server" ReadOnly="true" /></p>
                <div id="errBox" runat="server" visible="false">دوره را انتخاب کنید</div>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server">
                <div><%= ViewState["TermsCondition"] %></div>
                <asp:CheckBox ID="chkAccept" runat="server" Text="شرایط را می پذیرم" />
                <div id="errBox0" runat="server" visible="false">شرایط را بپذیرید</div>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep3" runat="server">
                <p><asp:Label ID="lbltxtNCode" runat="server" Text="کد ملی" />: <asp:TextBox ID="txtNCode" runat="server" /></p>
                <p><asp:Label ID="lbltxtFName" runat="server" Text="نام" />: <asp:TextBox ID="txtFName" runat="server" /></p>
                <p><asp:Label ID="lbltxtLName" runat="server" Text="نام خانوادگی" />: <asp:TextBox ID="txtLName" runat="server" /></p>
                <p><asp:Label ID="lblSex" runat="server" Text="جنسیت" />: <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="1" Text="زن" /><asp:ListItem Value="2" Text="مرد" /></asp:DropDownList></p>
                <p><asp:Label ID="lblFatherName" runat="server" Text="نام پدر" />: <asp:TextBox ID="txtFatherName" runat="server" /><asp:RequiredFieldValidator ID="FatherNameValidator" runat="server" ControlToValidate="txtFatherName" Text="*" /></p>
                <p><asp:Label ID="lblShsh" runat="server" Text="شماره شناسنامه" />: <asp:TextBox ID="txtShsh" runat="server" /><asp:RequiredFieldValidator ID="ShshValidator" runat="server" ControlToValidate="txtShsh" Text="*" /></p>
                <p><asp:Label ID="lblBLocation" runat="server" Text="محل تولد" />: <asp:TextBox ID="txtBLocation" runat="server" /><asp:RequiredFieldValidator ID="BLocationValidator" runat="server" ControlToValidate="txtBLocation" Text="*" /></p>
                <p><asp:Label ID="lblLFName" runat="server" Text="نام لاتین" />: <asp:TextBox ID="txtLFName" runat="server" /><asp:RequiredFieldValidator ID="LFNameValidator" runat="server" ControlToValidate="txtLFName" Text="*" /></p>
                <p><asp:Label ID="lblLLName" runat="server" Text="نام خانوادگی لاتین" />: <asp:TextBox ID="txtLLName" runat="server" /><asp:RequiredFieldValidator ID="LLNameValidator" runat="server" ControlToValidate="txtLLName" Text="*" /></p>
                <p><asp:Label ID="lbltxtEmail" runat="server" Text="ایمیل" />: <asp:TextBox ID="txtEmail" runat="server" /><asp:RequiredFieldValidator ID="EmailValidator1" runat="server" ControlToValidate="txtEmail" Text="*" /><asp:RequiredFieldValidator ID="EmailValidator2" runat="server" ControlToValidate="txtEmail" Text="*" /></p>
                <p><asp:Label ID="lbltxtTel" runat="server" Text="تلفن" />: <asp:TextBox ID="txtTel" runat="server" /><asp:RequiredFieldValidator ID="TelValidator" runat="server" ControlToValidate="txtTel" Text="*" /></p>
                <p><asp:Label ID="lbltxtMobil" runat="server" Text="موبایل" />: <asp:TextBox ID="txtMobil" runat="server" /><asp:RequiredFieldValidator ID="MobilValidator" runat="server" ControlToValidate="txtMobil" Text="*" /></p>
                <p><asp:Label ID="lbltxtAddress" runat="server" Text="آدرس" />: <asp:TextBox ID="txtAddress" runat="server" /><asp:RequiredFieldValidator ID="AddressValidator" runat="server" ControlToValidate="txtAddress" Text="*" /></p>
                <div id="errBoxStdExist" runat="server" visible="false"><asp:Label ID="lblErr3" runat="server" /></div>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep4" runat="server">
                <p>عکس: <asp:FileUpload ID="StdImgUploader" runat="server" /> <asp:Image ID="stdImg" runat="server" Visible="false" /></p>
                <asp:Repeater ID="rptrFileTypes" runat="server">
                    <ItemTemplate><div><%# Eval("FileTypeName") %>: <asp:FileUpload ID="FileUpload1" runat="server" /><asp:Image ID="Image1" runat="server" Visible="false" />
                        <asp:HiddenField ID="hFileTypeID" runat="server" Value='<%# Eval("FileTypeID") %>' />
                        <asp:HiddenField ID="Required" runat="server" Value='<%# (bool)Eval("Required") ? "1" : "0" %>' /></div></ItemTemplate>
                </asp:Repeater>
            </asp:WizardStep>
            <asp:WizardStep ID="WizardStep5" runat="server">
                <p>ترم: <asp:Label ID="lblTermName" runat="server" /> | درس: <asp:Label ID="lblLevelName" runat="server" /> | شهریه: <asp:Label ID="lblSalary2" runat="server" /></p>
                <asp:Panel ID="pnl1" runat="server">شهریه: <asp:Label ID="lblSalary3" runat="server" /> حداقل پرداخت: <asp:Label ID="lblMinSalary" runat="server" /></asp:Panel>
                <asp:Panel ID="pnl2" runat="server">مبلغ پرداخت: <asp:TextBox ID="txtPayment" runat="server" Text="0" /></asp:Panel>
                <asp:Panel ID="pnl3" runat="server">درگاه: <asp:DropDownList ID="ddlGetWays" runat="server" /></asp:Panel>
            </asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBox2" runat="server"><asp:Label ID="lblmessage" runat="server" /></div>
</asp:Content>
