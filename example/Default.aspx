<%@ Page Language="C#" %>
<%@ Register TagPrefix="combo" Namespace="PComboWithAdjustableDropDownWidth" Assembly="ComboWithAdjustableDropDownWidth" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
			Pick.SelectedValue = "4";
		Result.Text = Server.HtmlEncode(Combo.SelectedValue + " / " + Pick.SelectedValue);
	}
</script>
<html>
<body>
<form runat="server">
	<asp:SqlDataSource ID="Products" runat="server" ConnectionString="Server=127.0.0.1,1433;User ID=example;Password=example"
		SelectCommand="SELECT Id, Name, Category, Note FROM Products ORDER BY Category, Name" />
	<p>Type or pick a product:
	<combo:ComboWithAdjustableDropDownWidth ID="Combo" runat="server" DataSourceID="Products"
		DataValueField="Id" DataTextField="Name" DataOptgroupField="Category" DataExtraField="Note"
		onchange="document.getElementById('extra').textContent = this.options[this.selectedIndex].getAttribute('extra');" />
	<span id="extra"></span></p>
	<p>Pick only:
	<combo:ComboWithAdjustableDropDownWidth ID="Pick" runat="server" DataSourceID="Products" PickOnly="true"
		DataValueField="Id" DataTextField="Name" TextBoxColumns="8" DropDownCollapseSpaces="false"
		DropDownCssStyle="left: 10px; background-color: LightYellow">
		<asp:ListItem Value="0" Text="None" />
	</combo:ComboWithAdjustableDropDownWidth></p>
	<asp:Button ID="Submit" runat="server" Text="Submit" />
	<p>Selected: <asp:Label ID="Result" runat="server" /></p>
</form>
</body>
</html>
