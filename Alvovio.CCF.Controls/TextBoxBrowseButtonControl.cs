using System;
using System.Windows.Forms;

namespace Alvovio.CCF.Controls
{
	/// <summary>
	/// A TextBox that has a button with 3 dots (...) to invoke a browse dialog
	/// This comprises of a textbox and associated button
	/// </summary>
	public partial class TextBoxBrowseButtonControl : UserControl
	{
		public TextBoxBrowseButtonControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the textbox
		/// </summary>
		public TextBox TextBox
		{
			get
			{
				return textBoxControl;
			}
		}

		/// <summary>
		/// Returns the button
		/// </summary>
		public Button Button
		{
			get
			{
				return buttonControl;
			}
		}

		/// <summary>
		/// Runs on every resize so the text box fills the width left of the button. For example,
		/// the 112-pixel control with its 28-pixel button gives an 84-pixel text box.
		/// </summary>
		private void TextBoxBrowseButtonControl_SizeChanged(object sender, EventArgs e)
		{
			// Size the text control so that it occupies the entire dimension
			// minus the button width
			textBoxControl.Width = this.Width - buttonControl.Width;
		}

		/// <summary>
		/// Stub to be overriden on the button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnClickButton(object sender, EventArgs e)
		{

		}
	}
}
