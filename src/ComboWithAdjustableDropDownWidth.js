// Client script of the ComboWithAdjustableDropDownWidth control. The list's id is the
// control's ClientID; its textbox and drop image carry that id with "_textbox" and "_img".
var ComboWithAdjustableDropDownWidth =
{
	lastClose: 0,

	/// Shows the text of the list's selected option in its textbox
	Init: function (list)
	{
		if (list.selectedIndex >= 0)
			document.getElementById(list.id + "_textbox").value = list.options[list.selectedIndex].text;
	},

	/// Opens the list under the textbox table, as wide as its longest entry but never narrower than the table
	DropFocus: function (img)
	{
		// The click that took the focus away from the open list has just closed it: it stays closed.
		if (new Date().getTime() - this.lastClose < 300)
			return;
		var list = document.getElementById(img.id.replace(/_img$/, ""));
		var table = document.getElementById(list.id + "_textbox").closest("table").getBoundingClientRect();
		list.size = Math.max(2, Math.min(parseInt(list.getAttribute("originalsize")), list.options.length));
		list.style.width = "auto";
		list.style.display = "";
		if (list.offsetWidth < table.width)
			list.style.width = table.width + "px";
		var at = list.getBoundingClientRect();
		list.style.left = (list.offsetLeft + table.left - at.left) + "px";
		list.style.top = (list.offsetTop + table.bottom - at.top) + "px";
		list.focus();
	},

	/// Notes when the list closed, for DropFocus
	SetLastClose: function ()
	{
		this.lastClose = new Date().getTime();
	},

	/// Shows the picked entry in the textbox, closes the list and runs the page's own onchange code
	DropChange: function (list)
	{
		this.Init(list);
		list.style.display = "none";
		if (list.getAttribute("onchange1"))
			new Function(list.getAttribute("onchange1")).call(list);
	},

	/// Makes the typed text the list's selected option, adding it when the list lacks it
	AddToList: function (textbox)
	{
		var list = document.getElementById(textbox.id.replace(/_textbox$/, ""));
		for (var i = 0; i < list.options.length; i++)
			if (list.options[i].text == textbox.value)
			{
				list.selectedIndex = i;
				return;
			}
		list.options.add(new Option(textbox.value, textbox.value, true, true));
	}
};
