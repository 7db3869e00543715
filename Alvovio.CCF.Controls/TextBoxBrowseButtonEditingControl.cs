using System;
using System.Windows.Forms;

using Alvovio.Widgets;

namespace Alvovio.CCF.Controls
{
	/// <summary>
	/// This is the editing control used when the cell is set in edit mode. It enables the user to input textbox
	/// with a button to invoke a browse dialog and select paths
	/// 
	/// This holds the textbox and a button that appears adjacent to the textbox. Clicking the button will invoke
	/// the supplied Browse method.
	/// </summary>
	public class TextBoxBrowseButtonEditingControl : TextBoxBrowseButtonControl, IDataGridViewEditingControl
	{
		// A field showing the row in the datagrid view. This is set from the outside
		protected int rowIndex;

		// The data grid view this control belongs to
		protected DataGridView dataGridView;

		// This field set true when the value of the editing control is changed
		protected bool valueChanged;

		/// <summary>
		/// Constructor
		/// </summary>
		public TextBoxBrowseButtonEditingControl()
		{
			// Typing changes the inner text box's text, not this control's.
			this.TextBox.TextChanged += delegate(object sender, EventArgs e) { NotifyDataGridViewOfValueChange(); };
		}
		
		/// <summary>
		/// Handler on text changed. This will be invoked when the textbox text is changed and will notify
		/// the datagridview that the value of the editing control has changed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			NotifyDataGridViewOfValueChange();
		}

		/// <summary>
		/// Helper method to notify the datagridview of a value change (and thereby updaing its dirty state)
		/// </summary>
		protected virtual void NotifyDataGridViewOfValueChange()
		{
			// The flag is set even when no grid is attached yet; only the dirty notification needs
			// the grid.
			valueChanged = true;
			if (dataGridView != null)
				dataGridView.NotifyCurrentCellDirty(true);
		}

		#region IDataGridViewEditingControl Members

		/// <summary>
		/// Return the cursor of the editing control
		/// </summary>
		public Cursor EditingPanelCursor
		{
			get { return this.Cursor; }
		}

		/// <summary>
		/// The datagridview
		/// </summary>
		public DataGridView EditingControlDataGridView
		{
			get
			{
				return dataGridView;
			}
			set
			{
				dataGridView = value;
			}
		}

		/// <summary>
		/// Returns the formatted value of this editing control
		/// </summary>
		public object EditingControlFormattedValue
		{
			get
			{
				// Return the text
				return this.TextBox.Text;
			}
			// Text pushed in through this setter also counts as a change and marks the cell dirty.
			set
			{
				// Set the text
				this.TextBox.Text = value.ToString();

				// Notify the datagrid view of the value modification
				NotifyDataGridViewOfValueChange();
			}
		}

		/// <summary>
		/// Helper method to return formatted formatted value
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			// The context is ignored; every context gets the raw text.
			return EditingControlFormattedValue;
		}

		/// <summary>
		/// Handle input keys. We would like to wire the arrow keys to navigate the textbox cursor
		/// </summary>
		/// <param name="keyData"></param>
		/// <param name="dataGridViewWantsInputKey"></param>
		/// <returns></returns>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Handle either arrow keys or start, end, next and prior keys
			switch (keyData & Keys.KeyCode)
			{
				// Right stays with the text box unless the caret is at the end with nothing
				// selected. In that case the grid may take it and leave the cell.
				case Keys.Right:
					// If the end of the selection is at the end of the string,
					// let the DataGridView treat the key message
					// otherwise move the selection 
					// one character to the right and mark it as handled
					// in order to prevent the form from changing the color of the selected cell.
					if (this.TextBox.SelectionLength == 0 && this.TextBox.SelectionStart == this.TextBox.Text.Length)
					{
						break;
					}
					return true;

				// Left mirrors Right: only at position 0 with no selection does the grid get the
				// key.
				case Keys.Left:
					// If the end of the selection is at the begining of the string
					// let the DataGridView treat the key message
					// otherwise move the selection 
					// one character to the left and mark it as handled
					// in order to prevent the form from changing the color of the selected cell.
					if (this.TextBox.SelectionLength == 0 && this.TextBox.SelectionStart == 0)
					{
						break;
					}
					return true;

				// Home and End stay with the text box unless the whole text is selected. With
				// empty text, a zero selection equals the zero length, so the grid gets them.
				case Keys.End:
				case Keys.Home:
					if (this.TextBox.SelectionLength == this.TextBox.Text.Length)
					{
						break;
					}
					return true;

				// After an edit, PageUp and PageDown stay with the control. Before any edit they
				// fall through to the rule at the end.
				case Keys.Prior:
				case Keys.Next:
					if (valueChanged)
					{
						return true;
					}
					break;
				// Delete stays with the text box while text is selected or a character follows the
				// caret. At the end of the text it falls through.
				case Keys.Delete:
					// If the end of the selection is at the end of the string
					// let the DataGridView treat the key message
					// otherwise move the selection 
					// one character to the right and mark it as handled
					// in order to prevent the form from changing the color of the selected cell.
					if (this.TextBox.SelectionLength > 0 || this.TextBox.SelectionStart < this.TextBox.Text.Length)
					{
						return true;
					}

					break;

				default:
					break;
			}

			// Any key not claimed above is wanted only when the grid itself does not want it.
			return !dataGridViewWantsInputKey;
		}

		/// <summary>
		/// Prepare editing control for edit
		/// </summary>
		/// <param name="selectAll">Dummy</param>
		public void PrepareEditingControlForEdit(bool selectAll)
		{
			//DO Nothing
		}

		/// <summary>
		/// Whether to change the size of editing control when value changes
		/// </summary>
		public bool RepositionEditingControlOnValueChange
		{
			// Value changes never make the grid resize or move the editor.
			get { return false; }
		}

		/// <summary>
		/// Set the editing control row
		/// </summary>
		public int EditingControlRowIndex
		{
			get
			{
				return rowIndex;
			}
			set
			{
				rowIndex = value;
			}
		}

		/// <summary>
		/// Apply cell style to the editing control (such as font)
		/// </summary>
		/// <param name="dataGridViewCellStyle"></param>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			// Set the font
			this.Font = dataGridViewCellStyle.Font;
		}

		/// <summary>
		/// Whether the value of this control has changed
		/// </summary>
		public bool EditingControlValueChanged
		{
			get
			{
				return valueChanged;
			}
			set
			{
				valueChanged = value;
			}
		}

		#endregion

		/// <summary>
		/// On click button, publish the event for the editing cell to handle (by invoking browse dialog)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnClickButton(object sender, EventArgs e)
		{
			base.OnClickButton(sender, e);

            // The event is raised only when a handler is attached. The sender is the inner button,
            // since that is where Click is wired.
            if (ButtonClicked != null)
            {
                ButtonClicked(sender, e);
            }
		}

		/// <summary>
		/// On Click button event handler
		/// </summary>
		public event ButtonClickEventHandler ButtonClicked;
	}
}
