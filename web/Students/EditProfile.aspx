<%@ Page Language="C#" MasterPageFile="~/Students/MasterPage.master" Inherits="Students_EditProfile" Title="ویرایش مشخصات" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <p>کد: <asp:TextBox ID="txtStdCode" runat="server" /></p>
    <p>کد ملی: <asp:TextBox ID="txtNCode" runat="server" /></p>
    <p>نام: <asp:TextBox ID="txtFName" runat="server" /></p>
    <p>نام خانوادگی: <asp:TextBox ID="txtLName" runat="server" /></p>
    <p>نام پدر: <asp:TextBox ID="txtFatherName" runat="server" /></p>
    <p>شماره شناسنامه: <asp:TextBox ID="txtShSh" runat="server" /></p>
    <p>سریال شناسنامه: <asp:TextBox ID="txtShSerial" runat="server" /></p>
    <p>تاریخ تولد: <pdc:PersianDateTextBox ID="pdBDate" runat="server" /></p>
    <p>محل تولد: <asp:TextBox ID="txtBirthLocation" runat="server" /></p>
    <p>جنسیت: <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="0" Text="-" /><asp:ListItem Value="1" Text="زن" /><asp:ListItem Value="2" Text="مرد" /></asp:DropDownList></p>
    <p>وضعیت تاهل: <asp:DropDownList ID="ddlMarriageType" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>کشور: <asp:DropDownList ID="ddlContries" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>دین: <asp:DropDownList ID="ddlReligionType" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>آشنایی: <asp:DropDownList ID="ddlMarketingType" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>نام لاتین: <asp:TextBox ID="txtLFName" runat="server" /></p>
    <p>نام خانوادگی لاتین: <asp:TextBox ID="txtLLName" runat="server" /></p>
    <p>تلفن: <asp:TextBox ID="txtPhone" runat="server" /></p>
    <p>موبایل: <asp:TextBox ID="txtMobil" runat="server" /></p>
    <p>موبایل مادر: <asp:TextBox ID="txtMotherMobile" runat="server" /></p>
    <p>موبایل پدر: <asp:TextBox ID="txtFatherMobile" runat="server" /></p>
    <p>ایمیل: <asp:TextBox ID="txtEMail" runat="server" /></p>
    <p>کد پستی: <asp:TextBox ID="txtPostalCode" runat="server" /></p>
    <p>آدرس: <asp:TextBox ID="txtAddress" runat="server" /></p>
    <p>دانشگاه: <asp:TextBox ID="txtUnivercity" runat="server" /></p>
    <p>سال مدرک: <asp:TextBox ID="txtYearDiploma" runat="server" /></p>
    <p>معدل: <asp:TextBox ID="txtAverage" runat="server" /></p>
    <p>محل کار: <asp:TextBox ID="txtJob_PlaceName" runat="server" /></p>
    <p>نوع محل کار: <asp:TextBox ID="txtJob_PlaceType" runat="server" /></p>
    <p>واحد: <asp:TextBox ID="txtJob_Unit" runat="server" /></p>
    <p>معاونت: <asp:TextBox ID="txtJob_Deanery" runat="server" /></p>
    <p>مدرک: <asp:DropDownList ID="ddlDiploma" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>رشته: <asp:DropDownList ID="ddlEducation" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>وضعیت تحصیل: <asp:DropDownList ID="ddlEducationStatus" runat="server"><asp:ListItem Value="" Text="-" /><asp:ListItem Value="1" Text="فارغ التحصیل" /><asp:ListItem Value="2" Text="دانشجو" /></asp:DropDownList></p>
    <p>شغل: <asp:DropDownList ID="ddlJobs" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="-" /></asp:DropDownList></p>
    <p>سابقه کار: <asp:TextBox ID="txtJob_History" runat="server" /></p>
    <p>تلفن مستقیم: <asp:TextBox ID="txtJob_DirectTell" runat="server" /></p>
    <p>تلفن محل کار: <asp:TextBox ID="txtJob_Tell" runat="server" /></p>
    <p>فکس: <asp:TextBox ID="txtJob_Fax" runat="server" /></p>
    <p>ایمیل کاری: <asp:TextBox ID="txtJob_Email" runat="server" /></p>
    <p>آدرس محل کار: <asp:TextBox ID="txtJob_Address" runat="server" /></p>
    <p>توضیحات: <asp:TextBox ID="txtDescription" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="ذخیره" OnClick="btnSave_Click" />
</asp:Content>
