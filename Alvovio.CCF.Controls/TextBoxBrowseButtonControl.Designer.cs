namespace Alvovio.CCF.Controls
{
	partial class TextBoxBrowseButtonControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxControl = new System.Windows.Forms.TextBox();
			this.buttonControl = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxControl
			// 
			this.textBoxControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxControl.BackColor = System.Drawing.Color.White;
			this.textBoxControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxControl.Location = new System.Drawing.Point(1, 4);
			this.textBoxControl.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
			this.textBoxControl.Name = "textBoxControl";
			this.textBoxControl.Size = new System.Drawing.Size(78, 13);
			this.textBoxControl.TabIndex = 0;
			this.textBoxControl.Text = "textbox";
			// 
			// buttonControl
			// 
			this.buttonControl.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buttonControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonControl.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.buttonControl.Location = new System.Drawing.Point(85, 1);
			this.buttonControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.buttonControl.Name = "buttonControl";
			this.buttonControl.Size = new System.Drawing.Size(28, 20);
			this.buttonControl.TabIndex = 1;
			this.buttonControl.Text = "...";
			this.buttonControl.UseVisualStyleBackColor = false;
			this.buttonControl.Click += new System.EventHandler(this.OnClickButton);
			// 
			// TextBoxBrowseButtonControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.textBoxControl);
			this.Controls.Add(this.buttonControl);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(2, 23);
			this.Name = "TextBoxBrowseButtonControl";
			this.Size = new System.Drawing.Size(112, 23);
			this.SizeChanged += new System.EventHandler(this.TextBoxBrowseButtonControl_SizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox textBoxControl;
		private System.Windows.Forms.Button buttonControl;
	}
}
