namespace PComboWithAdjustableDropDownWidth
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections;
	/// <summary>
	/// Summary description for ComboWithAdjustableDropDownWidth.
	/// </summary>
	[DefaultProperty("Text"),
	ToolboxData("<{0}:ComboWithAdjustableDropDownWidth runat=server></{0}:ComboWithAdjustableDropDownWidth>")]
	public class ComboWithAdjustableDropDownWidth : DropDownList
	{
		#region Internal private variables
		private string _imgfolder = ".";
		private string _scriptfolder = ".";
		private string _imgwidth = "26";
		private string _onchange = "";
		private string _DataOptgroupField = "";
		private string _DataExtraField = "";
		private bool   _collapse = true;
		private bool	_pickonly = false;
		private string  _size = "10";
		private string  _ddcssclass = "";
		private string  _border = "2px solid InactiveBorder";
		private string _tbcssclass = "";
		private string _tbsize = "";
		private string _tbmaxlength = "";		
		private string _cssstyle = "";
		private string _ddlcssstyle = "";
		private string _selectedvalue = "";
		#endregion

		#region Properties

		/// <summary>
		/// Folder used to store and retrieve all images used in the control
		/// </summary>
		[Category("Folders")]
		[DefaultValue(".")]
		public string ImageFolder
		{
			get
			{
				return _imgfolder;
			}
			set
			{
				_imgfolder = value;
			}
		}

		/// <summary>
		/// Folder used to store and retrieve all JS script used in the control
		/// </summary>
		[Category("Folders")]
		[DefaultValue(".")]
		public string ScriptFolder
		{
			get
			{
				return _scriptfolder;
			}
			set
			{
				_scriptfolder = value;
			}
		}

		/// <summary>
		/// Width of the image located just at the right of the texbox. This image contains the small image to drop down the datasource elements.
		/// </summary>
		[Category("Folders")]
		[DefaultValue("26")]
		public string ImageWidth
		{
			get
			{
				return _imgwidth;
			}
			set
			{
				_imgwidth = value;
			}
		}

		[Category("Client events")]
		[DefaultValue("")]
		public string onchange
		{
			get
			{
				return _onchange;
			}
			set
			{
				_onchange = value;
			}
		}

		/// <summary>
		/// The value posted by the list, picked or typed, or set by the page. It need not be one of the Items.
		/// </summary>
		public override string SelectedValue
		{
			get
			{
				return _selectedvalue;
			}
			set
			{
				_selectedvalue = value;
			}
		}

		protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			_selectedvalue = postCollection[postDataKey];
			return false;
		}
		#endregion

		#region Data settings

		/// <summary>
		/// The name of the database column to use in optgroup tag in each record in the dropdown
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		public string DataOptgroupField
		{
			get
			{
				return _DataOptgroupField;
			}
			set
			{
				_DataOptgroupField = value;
			}
		}

		/// <summary>
		/// The name of the database column to use in the 'extra' attribute of the option tag used in each record in the dropdown
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		public string DataExtraField
		{
			get
			{
				return _DataExtraField;
			}
			set
			{
				_DataExtraField = value;
			}
		}
		#endregion

		#region Appearance
		/// <summary>
		/// Indicates if extra spaces should be removed from the records shown in the drop down
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("false")]
		public bool DropDownCollapseSpaces
		{
			get
			{
				return _collapse;
			}
			set
			{
				_collapse = value;
			}
		}

		[Category("Appearance")]
		[DefaultValue("false")]
		public bool PickOnly
		{
			get
			{
				return _pickonly;
			}
			set
			{
				_pickonly = value;
			}
		}

		/// <summary>
		/// Number of records shown in the underlying drop down list
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("10")]
		public string DropDownSize
		{
			get
			{
				return _size;
			}
			set
			{
				_size = value;
			}
		}

		/// <summary>
		/// The CSS class name that will be used to render the underlying drop down
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string DropDownCssClass
		{
			get
			{
				return _ddcssclass;
			}
			set
			{
				_ddcssclass = value;
			}
		}

		/// <summary>
		/// Border used around the textbox and the drop down image
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("2px solid InactiveBorder")]
		public string Border
		{
			get
			{
				return _border;
			}
			set
			{
				_border = value;
			}
		}

		#endregion

		#region Additional Textbox properties
		/// <summary>
		/// The CSS class to render the textbox
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string TextBoxCssClass
		{
			get
			{
				return _tbcssclass;
			}
			set
			{
				_tbcssclass = value;
			}
		}

		/// <summary>
		/// Number of characteres visible in the textbox. This value should always be less than the TextBoxMaxLength value.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string TextBoxColumns
		{
			get
			{
				return _tbsize;
			}
			set
			{
				_tbsize = value;
			}
		}

		/// <summary>
		/// Maximum number of characters that the users can enter in the textbox
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string TextBoxMaxLength
		{
			get
			{
				return _tbmaxlength;
			}
			set
			{
				_tbmaxlength = value;
			}
		}
		#endregion

		#region Styles

		/// <summary>
		/// Additional CSS style info to use when rendering the textbox. For example:
		/// background-color: Red; color: White; font-weight: bold; 
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string TextBoxCssStyle
		{
			get
			{
				return _cssstyle;
			}
			set
			{
				_cssstyle = value;
			}
		}

		/// <summary>
		/// Additional CSS style info to use when rendering the underlying drop down. For example:
		/// background-color: Red; color: White; font-weight: bold; 
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string DropDownCssStyle
		{
			get
			{
				return _ddlcssstyle;
			}
			set
			{
				_ddlcssstyle = value;
			}
		}

		#endregion
		#region Render override

		/// <summary>
		/// Builds "key:value; " for each entry. The order follows Hashtable enumeration, not
		/// insertion order.
		/// </summary>
		private string StyleFromHashtable(Hashtable h)
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			foreach (string k in h.Keys)
				s.Append(k + ":" + h[k] + "; ");
			return s.ToString();
		}

		/// <summary>
		/// Merges "key: value; ..." pairs into h. Pieces without exactly one colon are skipped, a
		/// later key replaces an earlier one, and an empty value removes the key. For example,
		/// "color: Red; color:" leaves no color entry.
		/// </summary>
		private void ParseAdditionalStyleInfo(Hashtable h, string Style)
		{
			string[] elements = Style.Split(';');
			foreach (string e in elements)
			{
				string[] keyval = e.Split(':');
				if (keyval.Length != 2)
					continue;
				string key = keyval[0].Trim();
				string val = keyval[1].Trim();
				if (h.ContainsKey(key))
					h.Remove(key);
				if (val == "")
					continue;
				h.Add(key, val);
			} 
		}

		protected override void Render(HtmlTextWriter output)
		{
			#region Textbox text
			// Start with the textbox
			Hashtable textboxstyle = new Hashtable();
			ParseAdditionalStyleInfo(textboxstyle, _cssstyle);
			textboxstyle["border"] = "0px;";
			string textboxstylestring = StyleFromHashtable(textboxstyle);

			string imagefile = _imgfolder + "/ComboWithAdjustableDropDownWidth.gif";
			// The "_textbox" and "_img" id suffixes on ClientID are the element names the script
			// functions receive through "this".
			output.Write("<table cellspacing='0' cellpadding='0' style='display: inline; border: " + _border + "'><tr><td valign='center'><input id='" + this.ClientID + "_textbox' type='text'"
				+ (_pickonly ? " readonly='readonly'" : "")
				+ (textboxstylestring != "" ? " style=\"" + textboxstylestring + "\"" : "")
				+ (_tbcssclass != "" ? " class=\"" + _tbcssclass + "\"" : "")
				+ (_tbsize != "" ? " size=\"" + _tbsize + "\"" : "")
				+ (_tbmaxlength != "" ? " maxlength=\"" + _tbmaxlength + "\"" : "")
				+ " onchange='ComboWithAdjustableDropDownWidth.AddToList(this);' ></td><td style='background-color: rgb(173,198,247);' ><img id='"
				+ this.ClientID + "_img' src='" + imagefile + "' width='" + _imgwidth + "' border='0' align='center' onclick='ComboWithAdjustableDropDownWidth.DropFocus(this);'></td></tr></table>\r\n");

			#endregion
			// In design mode only the textbox table is drawn; the list and its attributes are not
			// rendered.
			if (this.DesignMode)
				return;
			#region remaining drop down attributes
			this.Attributes.Add("originalsize", _size);
			this.Attributes.Add("size", _size);
			if (_onchange != "")
			this.Attributes.Add("onchange1", _onchange);
			if (_ddcssclass != "")
				this.Attributes.Add("class", _ddcssclass);
			this.Attributes.Add("onchange", "ComboWithAdjustableDropDownWidth.DropChange(this);");
			this.Attributes.Add("onblur", "ComboWithAdjustableDropDownWidth.SetLastClose(); this.style.display='none';");
			Hashtable dropdownstyle = new Hashtable();
			// These defaults are added before DropDownCssStyle is parsed, so that style can
			// override them, or remove one by giving the key an empty value, e.g. "display:".
			dropdownstyle.Add("position", "absolute");
			dropdownstyle.Add("left", "0px");
			dropdownstyle.Add("top", "0px");
			dropdownstyle.Add("display", "none");
			ParseAdditionalStyleInfo(dropdownstyle, _ddlcssstyle);
			foreach (string k in dropdownstyle.Keys)
				this.Style.Add(k, dropdownstyle[k].ToString());
			#endregion

			base.Render(output);
		}
		#endregion

		protected override void RenderContents(HtmlTextWriter output)
		{
			// DataSourceID must name a SqlDataSource in this control's naming container or one
			// around it, as in a master page's content area. Any other control throws. The query
			// is run here on every render.
			SqlDataSource ds = (SqlDataSource) this.GetDataSource();
			SqlConnection con = new SqlConnection(ds.ConnectionString);
			SqlDataAdapter adapter = new SqlDataAdapter(ds.SelectCommand, con);
			DataTable t = new DataTable();
			adapter.Fill(t);
			string lastOptgroup = null;
			bool validSelection = false;
			// An empty DataOptgroupField turns grouping off entirely.
			bool useOptGroup = DataOptgroupField != "";
			foreach (DataRow r in t.Rows)
			{
				if (useOptGroup)
				{
					string curOptGroup = r[DataOptgroupField].ToString();
					// A new optgroup opens whenever the group value differs from the previous
					// row's, so rows must arrive sorted by DataOptgroupField. Otherwise the same
					// label appears in several separate groups.
					if (curOptGroup != lastOptgroup)
					{
						if (lastOptgroup != null)
							output.Write("</optgroup>\r\n");
						lastOptgroup = curOptGroup;
						output.Write("<optgroup label=\"" + HttpUtility.HtmlEncode(curOptGroup) + "\">\r\n");
					}
				}
				output.Write("<option value=\"");
				output.Write(HttpUtility.HtmlEncode(r[this.DataValueField].ToString()) + "\" ");
				
				// The "extra" attribute is written only when DataExtraField is set.
				if (DataExtraField != "")
					output.Write("extra=\"" + HttpUtility.HtmlEncode(r[this.DataExtraField].ToString()) + "\" ");
				
				// The raw column value is compared, not the HTML-encoded one written above.
				if (r[this.DataValueField].ToString() == this.SelectedValue)
				{
					output.Write(" selected=\"selected\"");
					validSelection = true;
				}
				output.Write(">");
				string op = HttpUtility.HtmlEncode(r[this.DataTextField].ToString());
				// Spaces are replaced after encoding, so each literal space becomes &nbsp; and the
				// browser keeps runs of spaces.
				if (! _collapse)
					op = op.Replace(" ", "&nbsp;");
				output.Write(op);
				output.Write("</option>\r\n");

			}
			if (useOptGroup)
			{
				if (lastOptgroup != null)
					output.Write("</optgroup>\r\n");
			}
			// When SelectedValue matches no row, for example text the user typed, one extra option
			// is emitted for it, selected, so the value is still rendered and posted again. An empty
			// SelectedValue produces an empty option.
			if (! validSelection)
			{
				string SelectedText = HttpUtility.HtmlEncode(this.SelectedValue);
				output.Write("<option value=\"" + SelectedText + "\" selected=\"selected\">" + SelectedText + "</option>\r\n");
			}
		
			// Items added to the control's own Items collection are rendered after the query rows.
			base.RenderContents (output);
		}

		protected override void OnPreRender(EventArgs e)
		{
			// The script file is included once per page for this control type.
			if (! this.Page.ClientScript.IsClientScriptIncludeRegistered(this.GetType(), "ComboWithAdjustableDropDownWidth"))
				this.Page.ClientScript.RegisterClientScriptInclude(this.GetType(), "ComboWithAdjustableDropDownWidth", _scriptfolder + "/ComboWithAdjustableDropDownWidth.js");
			// The Init call is registered per instance, keyed by ClientID.
			if (! this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), "ComboWithAdjustableDropDownWidth_" + this.ClientID))
			{
				string script = "ComboWithAdjustableDropDownWidth.Init(document.all['" + this.ClientID + "']);";
				this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ComboWithAdjustableDropDownWidth_" + this.ClientID, script, true);
			}
		}
	}
}
