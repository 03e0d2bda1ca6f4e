<%@ Page Language="C#" MasterPageFile="~/Guest/Guest.master" Inherits="Guest_WaitRegistration" Title="ثبت نام انتظار" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divPassInfo" runat="server"></div>
    <asp:Image ID="bpm" runat="server" />
    <asp:Panel ID="pnl1" runat="server"></asp:Panel>
    <asp:Panel ID="pnl2" runat="server"></asp:Panel>
    <asp:Panel ID="pnl3" runat="server"></asp:Panel>
    <asp:Label ID="lblCurrTerm" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlHighGroups" runat="server" OnSelectedIndexChanged="ddlHighGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlGroups" runat="server" OnSelectedIndexChanged="ddlGroups_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlLevelGroup" runat="server" OnSelectedIndexChanged="ddlLevelGroup_SelectedIndexChanged" />
    <asp:CheckBox ID="chkAccept" runat="server" Text="chkAccept" />
    <asp:Wizard ID="Wizard1" runat="server" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick">
        <WizardSteps>
            <asp:WizardStep ID="WizardStep1" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep3" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep4" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep5" runat="server"></asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <asp:DropDownList ID="ddlLevel" runat="server" OnSelectedIndexChanged="ddlLevel_SelectedIndexChanged" />
    <asp:TextBox ID="txtSalary1" runat="server" />
    <asp:DropDownList ID="ddlGetWays" runat="server" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Repeater ID="rptrFileTypes" runat="server">
        <ItemTemplate><div><asp:Literal ID="BarButton1" runat="server" /><asp:Literal ID="BarButton2" runat="server" /><asp:Literal ID="BarButton3" runat="server" /><asp:Literal ID="BarButton4" runat="server" /><asp:Literal ID="BarButton5" runat="server" /><asp:Literal ID="FileUpload1" runat="server" /><asp:Literal ID="HeaderContainer" runat="server" /><asp:Literal ID="Image1" runat="server" /><asp:Literal ID="Required" runat="server" /><asp:Literal ID="hFileTypeID" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Label ID="lbltxtNCode" runat="server" />
    <asp:TextBox ID="txtNCode" runat="server" />
    <asp:Label ID="lbltxtFName" runat="server" />
    <asp:TextBox ID="txtFName" runat="server" />
    <asp:Label ID="lbltxtLName" runat="server" />
    <asp:TextBox ID="txtLName" runat="server" />
    <asp:Label ID="lbltxtEmail" runat="server" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Label ID="lbltxtTel" runat="server" />
    <asp:TextBox ID="txtTel" runat="server" />
    <asp:Label ID="lbltxtMobil" runat="server" />
    <asp:TextBox ID="txtMobil" runat="server" />
    <asp:Label ID="lbltxtAddress" runat="server" />
    <asp:TextBox ID="txtAddress" runat="server" />
    <asp:Label ID="lblSex" runat="server" />
    <asp:DropDownList ID="ddlSex" runat="server" />
    <asp:Label ID="lblBLocation" runat="server" />
    <asp:TextBox ID="txtBLocation" runat="server" />
    <asp:Label ID="lblFatherName" runat="server" />
    <asp:TextBox ID="txtFatherName" runat="server" />
    <asp:Label ID="lblShsh" runat="server" />
    <asp:TextBox ID="txtShsh" runat="server" />
    <asp:Label ID="lblLFName" runat="server" />
    <asp:TextBox ID="txtLFName" runat="server" />
    <asp:Label ID="lblLLName" runat="server" />
    <asp:TextBox ID="txtLLName" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:Label ID="lblSalary3" runat="server" />
    <asp:Label ID="lblMinSalary" runat="server" />
    <div id="errBox" runat="server"></div>
    <div id="errBox0" runat="server"></div>
    <asp:Label ID="lblErr3" runat="server" />
    <div id="errBoxStdExist" runat="server"></div>
    <asp:Label ID="lblTermName" runat="server" />
    <asp:Label ID="lblLevelName" runat="server" />
    <asp:Label ID="lblSalary2" runat="server" />
    <asp:TextBox ID="txtPayment" runat="server" />
    <asp:Label ID="lblmessage" runat="server" />
    <asp:FileUpload ID="StdImgUploader" runat="server" />
    <asp:Image ID="stdImg" runat="server" />
    <asp:DropDownList ID="ddlPartner" runat="server" OnSelectedIndexChanged="ddlPartner_SelectedIndexChanged" />
    <asp:Panel ID="pnlPartner" runat="server"></asp:Panel>
    <asp:RequiredFieldValidator ID="ShshValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="LFNameValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="LLNameValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="FatherNameValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="BLocationValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="EmailValidator1" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="EmailValidator2" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="TelValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="MobilValidator" runat="server" ControlToValidate="ddlTerms" />
    <asp:RequiredFieldValidator ID="AddressValidator" runat="server" ControlToValidate="ddlTerms" />
</asp:Content>
