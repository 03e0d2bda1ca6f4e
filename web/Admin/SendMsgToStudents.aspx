<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" Inherits="Admin_SendMsgToStudents" Title="SendMsgToStudents" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:DropDownList ID="ddlSchool" runat="server" OnSelectedIndexChanged="ddlSchool_SelectedIndexChanged" />
    <asp:Literal ID="FailureText" runat="server" />
    <asp:DropDownList ID="ddlTerms" runat="server" OnSelectedIndexChanged="ddlTerms_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlTeachers" runat="server" OnSelectedIndexChanged="ddlTeachers_SelectedIndexChanged" />
    <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
        <ItemTemplate><div><asp:Literal ID="BarButton0" runat="server" /><asp:Literal ID="BarButton1" runat="server" /><asp:Literal ID="BarButton2" runat="server" /><asp:Literal ID="BarButton3" runat="server" /><asp:Literal ID="HeaderContainer" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenNCode" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <pg:PagingControl ID="Paging1" runat="server" />
    <asp:Wizard ID="Wizard1" runat="server" OnActiveStepChanged="Wizard1_ActiveStepChanged" OnNextButtonClick="Wizard1_NextButtonClick" OnFinishButtonClick="Wizard1_FinishButtonClick">
        <WizardSteps>
            <asp:WizardStep ID="WizardStep0" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep1" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep2" runat="server"></asp:WizardStep>
            <asp:WizardStep ID="WizardStep3" runat="server"></asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
    <div id="errBox" runat="server"></div>
    <asp:Repeater ID="Repeater3" runat="server">
        <ItemTemplate><div><asp:Literal ID="BarButton0" runat="server" /><asp:Literal ID="BarButton1" runat="server" /><asp:Literal ID="BarButton2" runat="server" /><asp:Literal ID="BarButton3" runat="server" /><asp:Literal ID="HeaderContainer" runat="server" /><asp:Literal ID="chkAll" runat="server" /><asp:Literal ID="chkSelect" runat="server" /><asp:Literal ID="hiddenGroupID" runat="server" /><asp:Literal ID="hiddenNCode" runat="server" /><asp:Literal ID="hiddenStdCode" runat="server" /><%# string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(Container.DataItem)), p => p.GetValue(Container.DataItem))) %></div></ItemTemplate>
    </asp:Repeater>
    <div id="errBoxNoSelect" runat="server"></div>
    <div id="errBox2" runat="server"></div>
    <asp:Label ID="lblmessage" runat="server" />
    <asp:TextBox ID="txtBody" runat="server" />
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:TextBox ID="txtSubject" runat="server" />
</asp:Content>
