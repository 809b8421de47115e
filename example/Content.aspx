<%@ Page Language="C#" MasterPageFile="Site.master" %>
<%@ Register TagPrefix="combo" Namespace="PComboWithAdjustableDropDownWidth" Assembly="ComboWithAdjustableDropDownWidth" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
	<asp:SqlDataSource ID="Products" runat="server" ConnectionString="Server=127.0.0.1,1433;User ID=example;Password=example"
		SelectCommand="SELECT Id, Name FROM Products ORDER BY Name" />
	<p>A combo in a master page's content area:
	<combo:ComboWithAdjustableDropDownWidth ID="Combo" runat="server" DataSourceID="Products"
		DataValueField="Id" DataTextField="Name" TextBoxCssStyle="border: none" /></p>
</asp:Content>
