using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;


namespace FormContainer
{
/// <summary>
/// Left-hand side entry showing a page description and its state image.
/// </summary>
public class LhsEntry : System.Windows.Forms.UserControl
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox StatePicture;
    private System.Windows.Forms.Label DescriptionLabel;
    
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            #region Initialization
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LhsEntry));
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.StatePicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.StatePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.DescriptionLabel, "DescriptionLabel");
            this.DescriptionLabel.Name = "DescriptionLabel";
            // 
            // StatePicture
            // 
            this.StatePicture.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.StatePicture, "StatePicture");
            this.StatePicture.Name = "StatePicture";
            this.StatePicture.TabStop = false;
            // 
            // LhsEntry
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.StatePicture);
            this.Name = "LhsEntry";
            ((System.ComponentModel.ISupportInitialize)(this.StatePicture)).EndInit();
            this.ResumeLayout(false);
            #endregion

        }
        #endregion

    // Constructor
    public LhsEntry()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        // Descriptions longer than the label are cut off with an ellipsis instead of wrapping or
        // spilling over.
        DescriptionLabel.AutoEllipsis = true;
    }

    // Set the description label text
    public void SetDescription(string description, bool isBold)
    {
        DescriptionLabel.Text = description;
        if (isBold)
        {
            // The new font keeps the current family and size, but the style is replaced rather
            // than combined, so any italic or underline is dropped.
            DescriptionLabel.Font = new Font(DescriptionLabel.Font, FontStyle.Bold);
        }
        else
        {
            // Regular also removes any other style, not just bold.
            DescriptionLabel.Font = new Font(DescriptionLabel.Font, FontStyle.Regular);
        }
    }

    // Set the image next to the page
    public void  SetImage(Image state)
    {
        // Passing null clears the state image.
        StatePicture.Image = state;
    }
}
}
