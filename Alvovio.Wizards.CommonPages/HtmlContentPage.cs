/*
 * Wizard page that shows an HTML file in an embedded browser and can offer a button to save it.
 * When the page is activated, it asks its step for the shared repository and navigates to the
 * location in the first HtmlContentInfo row. It then sizes the browser by whether the save button
 * is shown, and passes the first ShowStatus message to the GUI container's status display.
 * InitializeComponent turns off the browser's drag-drop, context menu and shortcuts.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using CCCommonInterfaces;
using FormContainer;

namespace Alvovio.Wizards.CommonPages
{
    public partial class HtmlContentPage : WizardPage
    {
        #region Constants
        private const int HTMLMinHeight = 305; // below this readme and eula are distorted
        private const int HTMLMaxHeight = 337; // above this distortion comes for the html content area
        #endregion

        private System.ComponentModel.IContainer components = null;
        private WebBrowser webBrowserContent;
        private Button saveButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlContentPage));
            this.webBrowserContent = new System.Windows.Forms.WebBrowser();
            this.saveButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // webBrowserContent
            // 
            this.webBrowserContent.AllowWebBrowserDrop = false;
            this.webBrowserContent.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources(this.webBrowserContent, "webBrowserContent");
            this.webBrowserContent.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserContent.Name = "webBrowserContent";
            this.webBrowserContent.WebBrowserShortcutsEnabled = false;
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // HtmlContentPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.webBrowserContent);
            this.Name = "HtmlContentPage";
            this.ResumeLayout(false);

        }

        #region Constructors

        public HtmlContentPage()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Implementation of the OnSetActive method
        /// </summary>
        /// <returns></returns>
        public override bool OnSetActive()
        {
            DataSet dataRepository = null;
            this.GetStep().GetDataRW(ref dataRepository);
            // The step is expected to supply an HtmlContentPageRepository, as HtmlContentGUIStep
            // does.
            HtmlContentPageRepository repository = dataRepository as HtmlContentPageRepository;

            // Only the first HtmlContentInfo row is used. With no rows, the browser, the button
            // and the status are left as they were.
            if (repository.HtmlContentInfo.Count > 0)
            {
                // Setting file path to show in web browser Control
                HtmlContentPageRepository.HtmlContentInfoRow infoRow = 
                    (HtmlContentPageRepository.HtmlContentInfoRow)repository.HtmlContentInfo.Rows[0];
                webBrowserContent.Navigate(infoRow.HtmlFileLocation);

                // A missing ShowFileSaveOption is written back as false into the shared row, so
                // the button also stays hidden on later activations.
                if (infoRow.IsShowFileSaveOptionNull())
                {
                    infoRow.ShowFileSaveOption = false;
                }

                saveButton.Visible = infoRow.ShowFileSaveOption;
                // Hiding the button frees space, so the browser grows to 337 pixels. With the
                // button shown, it shrinks to 305.
                if (!infoRow.ShowFileSaveOption)
                {
                    webBrowserContent.Height = HTMLMaxHeight;
                }
                else
                {
                    webBrowserContent.Height = HTMLMinHeight;
                }

                // Setting the status. This is needed as LSC will clear out the status message before even showing up
                // of this page and will reset it to 'Configuring' as it did in wizard page.
                string statusMessage = "";
                if (repository.ShowStatus.Count > 0)
                {
                    HtmlContentPageRepository.ShowStatusRow statusRow = repository.ShowStatus[0];
                    if (!statusRow.IsStatusMessageNull())
                    {
                        statusMessage = statusRow.StatusMessage;
                    }
                }
                this.GetStep().GetGuiContainer().UpdateStatus(statusMessage);
            }

            return base.OnSetActive();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            webBrowserContent.ShowSaveAsDialog();
        }
    }
}
