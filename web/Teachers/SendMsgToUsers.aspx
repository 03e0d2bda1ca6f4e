<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Teachers_SendMsgToUsers" Title="SendMsgToUsers" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate><div><asp:Literal ID="BarButton0" runat="server" /><asp:Literal ID="BarButton1" runat="server" /><asp:Literal ID="BarButton2" runat="server" /><asp:Literal ID="HeaderContainer" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="hiddenUsername" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <asp:Literal ID="FailureText" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick">
        <WizardSteps>
            <asp:WizardStep ID="WizardStep0" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep1" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server"></asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBoxNoSelect" runat="server"></div>
    <asp:TextBox ID="txtBody" runat="server" />
    <asp:Label ID="lblmessage" runat="server" />
    <div id="errBox2" runat="server"></div>
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:TextBox ID="txtSubject" runat="server" />
</asp:Content>
