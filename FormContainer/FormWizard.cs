/*
 * Hosts a page-based wizard dialog that a FormContainer drives. ShowWizard builds the form, links
 * it both ways with the container and subscribes the Handle* methods to the container's events. It
 * then places the first page and opens the dialog modally. Button presses flow out through
 * NotifyButtonEvent, and the container's events flow back in for page changes, button modes,
 * status text, titles, messages and finish; each handler looks the form up again via
 * GetFormWizard. The current page, the Finish flags and the destroy flag are shared between button
 * setup, the click handlers and the closing handler.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using LogFrmWork;
using System.Globalization;
using System.Resources;

namespace FormContainer
{
	/// <summary>
	/// A fixed dialog whose Cancel button doubles as Finish. InitializeComponent sets AcceptButton
	/// to Next and CancelButton to Cancel, so Enter and Escape map to them until ShowButtons moves
	/// the default button.
	/// </summary>
	public class FormWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Indexes into the per-button mode array built by ShowButtons. They also fix the digit
		/// order in the packed mode value, where Back is the most significant of the five decimal
		/// digits and Help the least.
		/// </summary>
		class ButtonPos
		{
			public const int Back = 0;
			public const int Next = 1;
			public const int Cancel = 2;
			public const int Finish = 3;
			public const int Help = 4;
		}

		//Switches for win32 calls
		private const uint SC_CLOSE = 0xf060;
		/// <summary>
		/// With MF_BYCOMMAND the menu item is located by its command identifier, here the system
		/// Close command, and the flag is OR-ed with one of the two state flags below.
		/// </summary>
		private const uint MF_BYCOMMAND = 0x00000000;
		private const uint MF_ENABLED = 0x00000000;
		/// <summary>
		/// Graying the Close item of the system menu also disables the title bar close box.
		/// </summary>
		private const uint MF_DISABLED = 0x00000002;

        #region member variables
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel PagePanel;
		private System.Windows.Forms.Panel HeadingPanel;
		private System.Windows.Forms.Panel StatusPanel;
		private System.Windows.Forms.Label lblSubTitle;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.FlowLayoutPanel LhsPanel;
		private System.Windows.Forms.FlowLayoutPanel ButtonLayoutPanel;
		private System.Windows.Forms.PictureBox statusIcon;
		private System.Windows.Forms.LinkLabel LogLinkLabel;
		private System.Windows.Forms.Panel BottomPanel;
		/// <summary>
		/// Backing delegate for CancelEvent; FireCancelEvent walks its invocation list.
		/// </summary>
		private CancelEventHandler cancelEvent;
		/// <summary>
		/// Set by SetOwner from ShowWizard; every click handler dereferences it, so it must be set
		/// before the dialog is shown.
		/// </summary>
		private FormContainer ownerContainer;
		/// <summary>
		/// The page on screen; it is replaced each time ShowNewPage runs.
		/// </summary>
		private IWizardPage currentPage;
		/// <summary>
		/// True while btnCancel is acting as Finish, which turns a Cancel-result close into a
		/// Finish notification instead of a cancel event.
		/// </summary>
		private bool isFinishShown;
		/// <summary>
		/// Passed with every button notification so the container can tell that the Finish mode was
		/// TreatFinishAsNext.
		/// </summary>
		private bool treatFinishAsNext;
		/// <summary>
		/// Set by HandleFinish so FormWizard_FormClosing stops vetoing the close.
		/// </summary>
		private bool isDestroyTriggered;
		/// <summary>
		/// 16x16 images built in the constructor: the arrow marks the active left-hand entry, the
		/// tick marks earlier entries, and the info image is the default status icon.
		/// </summary>
		private Bitmap arrowMarkImage;
		private Bitmap tickMarkImage;
		private Bitmap statusMsgImage;
        #endregion

        #region native methods declaration
		/// <summary>
		/// With bRevert false this returns the handle of the window's current system menu, which
		/// EnableMenuItem then modifies.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd,bool bRevert);

		[System.Runtime.InteropServices.DllImport("user32.dll")] 
		private static extern int EnableMenuItem (IntPtr hMenu,uint wIDEnableItem,uint wEnable);

		#endregion //end native methods declaration

		#region Constructor, Destructor and Intialization Code
		/// <summary>
		/// Each resource icon is resampled to 16x16 and converted to a Bitmap so it can be assigned
		/// to the status PictureBox and to LhsEntry images.
		/// </summary>
		public FormWizard()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Starting at null lets the first ShowNewPage skip deactivating a previous page.
			currentPage = null;
            isDestroyTriggered = false;

            Icon icon = Properties.Resources.ArrowMark;
            Icon sizedIcon = new Icon(icon, new Size(16, 16));
            arrowMarkImage = sizedIcon.ToBitmap();

            icon = Properties.Resources.TickMark;
            sizedIcon = new Icon(icon, new Size(16, 16));
            tickMarkImage = sizedIcon.ToBitmap();

            icon = Properties.Resources.info;
            sizedIcon = new Icon(icon, new Size(16, 16));
            statusMsgImage = sizedIcon.ToBitmap();
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWizard));
            this.PagePanel = new System.Windows.Forms.Panel();
            this.HeadingPanel = new System.Windows.Forms.Panel();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.LhsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ButtonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.LogLinkLabel = new System.Windows.Forms.LinkLabel();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.HeadingPanel.SuspendLayout();
            this.StatusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
            this.ButtonLayoutPanel.SuspendLayout();
            this.BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PagePanel
            // 
            resources.ApplyResources(this.PagePanel, "PagePanel");
            this.PagePanel.Name = "PagePanel";
            // 
            // HeadingPanel
            // 
            this.HeadingPanel.BackColor = System.Drawing.Color.White;
            this.HeadingPanel.BackgroundImage = global::FormContainer.Properties.Resources.header_background;
            this.HeadingPanel.Controls.Add(this.lblSubTitle);
            this.HeadingPanel.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.HeadingPanel, "HeadingPanel");
            this.HeadingPanel.Name = "HeadingPanel";
            // 
            // lblSubTitle
            // 
            resources.ApplyResources(this.lblSubTitle, "lblSubTitle");
            this.lblSubTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSubTitle.Name = "lblSubTitle";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Name = "lblTitle";
            // 
            // StatusPanel
            // 
            this.StatusPanel.Controls.Add(this.statusIcon);
            this.StatusPanel.Controls.Add(this.lblStatus);
            resources.ApplyResources(this.StatusPanel, "StatusPanel");
            this.StatusPanel.Name = "StatusPanel";
            // 
            // statusIcon
            // 
            this.statusIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.statusIcon, "statusIcon");
            this.statusIcon.Name = "statusIcon";
            this.statusIcon.TabStop = false;
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Name = "lblStatus";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // LhsPanel
            // 
            this.LhsPanel.BackgroundImage = global::FormContainer.Properties.Resources.lhs_background;
            resources.ApplyResources(this.LhsPanel, "LhsPanel");
            this.LhsPanel.Name = "LhsPanel";
            // 
            // ButtonLayoutPanel
            // 
            this.ButtonLayoutPanel.Controls.Add(this.btnHelp);
            this.ButtonLayoutPanel.Controls.Add(this.btnCancel);
            this.ButtonLayoutPanel.Controls.Add(this.btnNext);
            this.ButtonLayoutPanel.Controls.Add(this.btnBack);
            resources.ApplyResources(this.ButtonLayoutPanel, "ButtonLayoutPanel");
            this.ButtonLayoutPanel.Name = "ButtonLayoutPanel";
            // 
            // LogLinkLabel
            // 
            resources.ApplyResources(this.LogLinkLabel, "LogLinkLabel");
            this.LogLinkLabel.Name = "LogLinkLabel";
            this.LogLinkLabel.TabStop = true;
            this.LogLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LogLinkLabel_LinkClicked);
            // 
            // BottomPanel
            // 
            this.BottomPanel.Controls.Add(this.LogLinkLabel);
            resources.ApplyResources(this.BottomPanel, "BottomPanel");
            this.BottomPanel.Name = "BottomPanel";
            // 
            // FormWizard
            // 
            this.AcceptButton = this.btnNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.ButtonLayoutPanel);
            this.Controls.Add(this.LhsPanel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.HeadingPanel);
            this.Controls.Add(this.PagePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWizard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWizard_FormClosing);
            this.HeadingPanel.ResumeLayout(false);
            this.HeadingPanel.PerformLayout();
            this.StatusPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
            this.ButtonLayoutPanel.ResumeLayout(false);
            this.BottomPanel.ResumeLayout(false);
            this.BottomPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Add and remove run under a lock on the form, so concurrent subscribers do not lose each
		/// other's delegates while the combined delegate is rebuilt.
		/// </summary>
		public event CancelEventHandler CancelEvent
		{
			add
			{
				lock (this)
				{
					cancelEvent += value;
				}
			}
			remove
			{
				lock (this)
				{
					cancelEvent -= value;
				}
			}
		}
		#endregion
	

		#region methods exposed to FormContainer
		/// <summary>
		/// The argument must be a FormContainer; the as cast yields null for anything else, and the
		/// next line then throws. Handlers are wired before any page is shown, so container events
		/// raised while the first page loads already reach this form. ShowDialog blocks until the
		/// form closes.
		/// </summary>
		public static void ShowWizard(object guiContainer)
		{
			FormContainer ownerContainer=guiContainer as FormContainer;
			FormWizard wizard=new FormWizard();
			ownerContainer.SetFormWizard(wizard);
			wizard.SetOwner(ownerContainer);
			ownerContainer.ShowPageEvent += new ShowPageEventHandler(wizard.HandleShowPage);
			ownerContainer.FinishEvent += new FinishEventHandler(wizard.HandleFinish);
			ownerContainer.UpdateStatusEvent += new UpdateStatusEventHandler(wizard.HandleUpdateStatus);
			ownerContainer.ShowMsgEvent += new ShowMsgEventHandler(wizard.HandleShowMessage);
			ownerContainer.ChangeBtnEvent += new ChangeBtnEventHandler(wizard.HandleChangeBtn);

			ownerContainer.UpdateBtnLabelEvent += new UpdateBtnLabelEventHandler(wizard.HandleUpdateBtnLabel);
			ownerContainer.ClickBtnEvent += new ClickBtnEventHandler(wizard.HandleClickBtn);
			ownerContainer.SetTitlesEvent += new SetTitlesEventHandler(wizard.HandleSetTitles);


			// The reverse link: cancel requests raised by this form reach the container's handler.
			wizard.CancelEvent += new CancelEventHandler(ownerContainer.CancelEventHandler);
			// The order is needed: the caption is set, then the first page is placed and the
			// left-hand list built, then buttons, status and page activation are applied. Header
			// image and icon are customized last, just before the modal loop starts.
			wizard.PerformWizardLoadOperation(ownerContainer);
			wizard.ShowNewPage(ownerContainer);
			wizard.PerformPageLoadActions(ownerContainer);
			wizard.CustomizeWizardLayout(ownerContainer);
			wizard.ShowDialog();
		}


        /// <summary>
        /// Without a resource manager nothing is customized. Only the first
        /// WizardDialogConfiguration row is read. Each of its optional image IDs is looked up for
        /// the container's culture, and a missing resource is logged and leaves the designer image
        /// in place. A resource of another type becomes null through the as casts. Any exception is
        /// logged and swallowed, so the wizard still opens.
        /// </summary>
        public void CustomizeWizardLayout(FormContainer formGuiConatainer)
        {
            DbgLogger.LogEntry("CustomizeWizardLayout");

            try
            {
                ResourceManager resManager = formGuiConatainer.GetResManagerForWizardConfiguration();
                CultureInfo culture = formGuiConatainer.GetCulture();

                if (resManager != null)
                {
                    WizardLayout wizConfig = formGuiConatainer.GetWizardLayout();

                    if (!wizConfig.WizardDialogConfiguration[0].IsHeaderImageIDNull())
                    {
                        string headerImageID = wizConfig.WizardDialogConfiguration[0].HeaderImageID;
                        object img = resManager.GetObject(wizConfig.WizardDialogConfiguration[0].HeaderImageID, culture);

                        if (img != null)
                        {
                            HeadingPanel.BackgroundImage = (img as Bitmap);
                        }
                        else
                        {
                            DbgLogger.LogError("CustomizeWizardLayout", "Header image not found with ID provided as " + headerImageID);
                        }
                    }

                    if (!wizConfig.WizardDialogConfiguration[0].IsCaptionImageIDNull())
                    {
                        string captionImageID = wizConfig.WizardDialogConfiguration[0].CaptionImageID;
                        object icon = resManager.GetObject(wizConfig.WizardDialogConfiguration[0].CaptionImageID, culture);

                        if (icon != null)
                        {
                            this.Icon = icon as Icon;
                        }
                        else
                        {
                            DbgLogger.LogError("CustomizeWizardLayout", "Caption icon not found with ID provided as " + captionImageID);
                        }
                    }
                }
                else
                {
                    DbgLogger.LogInfo("CustomizeWizardLayout", "No wizard customization configured");
                }
            }
            catch (Exception e)
            {
                DbgLogger.LogError("CustomizeWizardLayout", "exception while customizing wizard " + e.Message);
            }

            DbgLogger.LogExit("CustomizeWizardLayout");
        }

		/// <summary>
		/// Sets the dialog caption from the container. The log link is hidden when DbgLogger
		/// reports that logging was not initiated.
		/// </summary>
		public void PerformWizardLoadOperation(FormContainer formGuiConatainer)
		{
			this.Text=formGuiConatainer.GetWizardTitle();

			// Hide Log LinkLabel if logging is not initiated

			DbgLogger.LogInfo("PerformWizardLoadOperation", "checking log access for user");
			if (!DbgLogger.IsLogInitiated())
			{
				LogLinkLabel.Hide();
			}
		}

		/// <summary>
		/// Deactivates the previous page, then takes the container's current step and binds its
		/// page to the container and the step. The page is added to PagePanel only the first time,
		/// so a page object that is shown again is not added twice. A title set on the container
		/// overrides the page's own; a null from the container falls back to the page. Always
		/// returns SUCCESS.
		/// </summary>
		private int ShowNewPage(FormContainer formGuiConatainer)
		{
			//hide the current page if any
			if(currentPage != null)
			{
				(currentPage as WizardPage).SetPageActiveFlag(false);
			}

			//Get the current Wizard page
			IWizardStep stepToShow = formGuiConatainer.GetCurrentStep();
			currentPage = stepToShow.GetPage();
			// Pages must also be WizardPage instances, because the code below casts to that type
			// for the active and added flags.
			currentPage.SetParentContainer(formGuiConatainer);
			currentPage.SetStep(stepToShow);

			//Get the Title and SubTitle to set
			string title = formGuiConatainer.GetTitle();
			if(title == null)
			{
				title = currentPage.GetTitle();
			}
			string subTitle = formGuiConatainer.GetSubTitle();
			if(subTitle == null)
			{
				subTitle = currentPage.GetSubTitle();
			}
		
			//add the new page to the controls collection if not added till now
			if(!(currentPage as WizardPage).IsAdded())
			{
				PagePanel.Controls.Add(currentPage as WizardPage);
				(currentPage as WizardPage).MarkPageAddedFlag();
			}

			//set the titles
			SetTitles(title, subTitle);

			//Get the Lhs entries and Arraow pointer for current page and show it
			ShowLhs(formGuiConatainer);

			return UMIEnum.SUCCESS;
		}

		/// <summary>
		/// Reverses DisableWizardOnNavigation by restoring the cursor and the page panel. It also
		/// clears the status line and recomputes the buttons. The page's error is cleared before
		/// OnSetActive is called, so the page starts without a stale error.
		/// </summary>
		private int PerformPageLoadActions(FormContainer formGuiConatainer)
		{
			this.Cursor=Cursors.Default;

			//clear the status string
			SetStatus("", null);

			//Get the button modes and enable disable the buttons properly
			ShowButtons(formGuiConatainer);

			//enable page panel
			PagePanel.Enabled=true;

			//notify the current page
			currentPage.ClearError();
			currentPage.OnSetActive();


			return UMIEnum.SUCCESS;
		}

		
		/// <summary>
		/// showIcon is shared across calls by ref. Entries get the tick until the one at
		/// arrowPointerIndex, which gets the arrow and the pointing flag and turns showIcon off, so
		/// every later entry gets no image. With pointer 2 and four entries, indexes 0 and 1 show
		/// ticks, index 2 shows the arrow and index 3 shows nothing.
		/// </summary>
		private void SetLhsEntry(ref bool showIcon, int currentIndex, int arrowPointerIndex, string description, LhsEntry lhsEntry)
		{
			Image smallImage =null;

			bool arrowPointingFlag=false;

			//set the image
			if(showIcon)
			{
				smallImage=tickMarkImage;

				if(currentIndex==arrowPointerIndex)
				{
					smallImage=arrowMarkImage;
					showIcon=false;
					arrowPointingFlag=true;
				}
			}

			lhsEntry.SetDescription(description, arrowPointingFlag);
			lhsEntry.SetImage(smallImage);
		}

		/// <summary>
		/// Walks the container's left-hand strings in order. An entry equal to ConstantValues.NoLhs
		/// is replaced by the left-hand string of the page belonging to the step at the same index
		/// in the parallel step list. That list therefore needs an IWizardStep at each such index.
		/// </summary>
		private ArrayList GetLhsStrings(FormContainer formGuiConatainer)
		{
			//get all the lhs entries
			ArrayList lhsEntries=formGuiConatainer.GetLhsEntries();
			ArrayList lhsGuiStepEntries=formGuiConatainer.GetLhsGuiStepEntries();
			ArrayList allLhsEntries=new ArrayList();

			for(int i=0; i<lhsEntries.Count; i++)
			{
				string current=lhsEntries[i] as string;

				//No LHS matches with the string declared in FormGuiContainer class, 
				//the LHS is from GUi Page ...get that string
				if (current == ConstantValues.NoLhs)
				{
                    current = (lhsGuiStepEntries[i] as IWizardStep).GetPage().GetLhsString();
				}
				allLhsEntries.Add(current);
			}

			return allLhsEntries;
		}

		/// <summary>
		/// Reuses the LhsEntry controls already in LhsPanel and appends new ones only when there
		/// are more strings than controls. pointIndex walks the existing controls while
		/// currentIndex walks the strings. When the list shrinks, leftover controls stay in the
		/// panel with an empty description rather than being removed. For example, with five
		/// existing controls and three strings, three controls are updated and two are emptied.
		/// </summary>
		private void ShowLhs(FormContainer formGuiConatainer)
		{
			//get all the lhs entries
			ArrayList allLhsEntries=GetLhsStrings(formGuiConatainer);

			//Get the arrow pointing lhs entry
			int pointerIndex=formGuiConatainer.GetActivePagePointer();

			bool showTickImage=true;
			int currentIndex=0;
			int pointIndex=0;

			int availEntries=LhsPanel.Controls.Count;
			int entriesCount = allLhsEntries.Count;

			while(currentIndex<entriesCount)
			{
				if(availEntries>0)
				{
					//we have a entry to use
					LhsEntry current=(LhsPanel.Controls[pointIndex] as LhsEntry);
					availEntries--;

					SetLhsEntry(ref showTickImage, currentIndex, pointerIndex, allLhsEntries[currentIndex] as string, current);

					currentIndex++;
					pointIndex++;
				}
				else
				{
					//we need to add a new entry
					LhsEntry lhsEntry=new LhsEntry();
					SetLhsEntry(ref showTickImage, currentIndex, pointerIndex, allLhsEntries[currentIndex] as string, lhsEntry);
					// New entries take no tab stop, so keyboard focus moves only among the buttons
					// and the page.
					lhsEntry.TabStop=false;
					LhsPanel.Controls.Add(lhsEntry);

					currentIndex++;
				}
			}

			//hide surplus entries left
			while(availEntries > 0)
			{
				LhsEntry current=(LhsPanel.Controls[pointIndex] as LhsEntry);
				// Index 0 never equals pointer -1, so this call cannot place the arrow.
				SetLhsEntry(ref showTickImage, 0, -1, "", current);
				availEntries--;
				pointIndex++;
			}
		}

		private void SetTitles(string title, string subTitle)
		{
			lblTitle.Text=title;
			lblSubTitle.Text=subTitle;
		}

		private void EnableCloseButton(IntPtr menuHandle)
		{
			EnableMenuItem(menuHandle,SC_CLOSE,MF_BYCOMMAND | MF_ENABLED);
		}

		private void DisableCloseButton(IntPtr menuHandle)
		{
			EnableMenuItem(menuHandle,SC_CLOSE,MF_BYCOMMAND | MF_DISABLED);
		}

		/// <summary>
		/// Maps one mode to visibility and enabled state. TreatFinishAsNext shows the button just
		/// like ShowEnabled; its only difference is the flag ShowButtons sets from it. A mode
		/// matching no case leaves the button as it was.
		/// </summary>
		private void ShowButton(Button button, int buttonMode, string strCaption)
		{
			switch(buttonMode)
			{
				case (int)CCCommonInterfaces.enumButtonMode.Hide:
				SetButtonAttrib(button, false, false, strCaption);
						break;

				case (int)CCCommonInterfaces.enumButtonMode.ShowEnabled:
				case (int)CCCommonInterfaces.enumButtonMode.TreatFinishAsNext:
				SetButtonAttrib(button, true, true, strCaption);
						break;

				case (int)CCCommonInterfaces.enumButtonMode.ShowDisabled:
				SetButtonAttrib(button, false, true, strCaption);
						break;
			}
		}

		/// <summary>
		/// calls the method for each botton
		/// </summary>
		/// <param name="formGuiConatainer"></param>
		private void  ShowButtons(FormContainer formGuiConatainer)
		{
			// Five slots indexed by ButtonPos; any slot the decoding loop does not reach keeps 0.
			int[] buttonMode = new int[5];

			//get the modes for all buttons
			int mode=formGuiConatainer.GetButtonModes();
			// Peels decimal digits off the right: Help gets the last digit, then Finish, Cancel,
			// Next and Back. For 12021 this gives Help=1, Finish=2, Cancel=0, Next=2 and Back=1.
			// The loop stops once mode reaches 0, so a shorter value behaves as if padded with
			// leading zeros.
			for(int i=ButtonPos.Help; mode!=0 && i>=0; i--, mode=mode/10)
			{
				buttonMode[i]=mode%10;
			}

			//show the buttons
			this.ShowButton(btnBack, buttonMode[ButtonPos.Back], null);
			this.ShowButton(btnNext, buttonMode[ButtonPos.Next], null);
			// Cancel's caption is reset on every refresh, because the Finish branch below may have
			// relabelled the same button.
			this.ShowButton(btnCancel, buttonMode[ButtonPos.Cancel], Properties.Resources.Cancel);

			// Reset before each decode so a previous page's Finish mode does not linger.
			isFinishShown=false;
			treatFinishAsNext=false;
			if(buttonMode[ButtonPos.Finish]==(int)CCCommonInterfaces.enumButtonMode.ShowEnabled
				|| buttonMode[ButtonPos.Finish]==(int)CCCommonInterfaces.enumButtonMode.TreatFinishAsNext)
			{
				// Finish has no button of its own. It reuses btnCancel with the Finish caption and
				// Finish mode, overriding the Cancel setup above.
				this.ShowButton(btnCancel, buttonMode[ButtonPos.Finish], Properties.Resources.Finish);
				isFinishShown=true;

				if(buttonMode[ButtonPos.Finish]==(int)CCCommonInterfaces.enumButtonMode.TreatFinishAsNext)
				{
					treatFinishAsNext=true;
				}
			}

			try
			{
				// Runs after any Finish override, so the system Close item and the title bar close
				// box are disabled whenever btnCancel is disabled.
				IntPtr menuHandle=GetSystemMenu(this.Handle, false);
				if(btnCancel.Enabled)
				{
					EnableCloseButton(menuHandle);
				}
				else
				{
					DisableCloseButton(menuHandle);
				}
			}
			catch (EntryPointNotFoundException)
			{
				// Mono's user32 has no system menu to update.
			}

			this.ShowButton(btnHelp, buttonMode[ButtonPos.Help], null);

			// When Next is hidden or disabled and Finish is available, Enter activates the Cancel
			// button acting as Finish; otherwise Next remains the default button and takes focus.
			if(buttonMode[ButtonPos.Next]==(int)CCCommonInterfaces.enumButtonMode.Hide
				|| buttonMode[ButtonPos.Next]==(int)CCCommonInterfaces.enumButtonMode.ShowDisabled)
			{
				if(buttonMode[ButtonPos.Finish]== (int)CCCommonInterfaces.enumButtonMode.ShowEnabled
					|| buttonMode[ButtonPos.Finish]== (int)CCCommonInterfaces.enumButtonMode.TreatFinishAsNext)
				{
					//change the default button
					this.AcceptButton=btnCancel;
					btnCancel.Focus();
				}
				else
				{
					//change the default button
					this.AcceptButton=btnNext;
					btnNext.Focus();
				}
			}
			else
			{
				this.AcceptButton=btnNext;
				btnNext.Focus();
			}

			//show the label of next button
			btnNext.Text=formGuiConatainer.GetNextBtnText();
		}

		/// <summary>
		/// A hidden button is also disabled; a null caption keeps the current text.
		/// </summary>
		private void SetButtonAttrib(Button button,bool bEnable,bool bShow,string strCaption)
		{
			if(bShow)
			{
				button.Show();
				if(bEnable)
				{
					button.Enabled=true;
				}
				else
				{
					button.Enabled=false;

					//should not set focus if button is disabled
				}

				//change the caption
				if (strCaption!=null)
				{
					button.Text=strCaption;
				}
			}
			else
			{
				button.Enabled=false;
				button.Hide();
			}
		}

		public void SetOwner(FormContainer OwnerContainer)
		{
			ownerContainer=OwnerContainer;
		}

		/// <summary>
		/// Set the message in status label
		/// </summary>
		/// <param name="strStatus">Status string to put in label</param>
		private void SetStatus(string strStatus, Bitmap statusImage)
		{
			// The image is dropped whenever the text is null or empty, so clearing the status also
			// clears its icon.
			lblStatus.Text=strStatus;

			//take care of null or empty string
			if(strStatus == null || strStatus.Length == 0)
			{
				//set null image
				statusImage=null;
			}

			statusIcon.Image = statusImage;
		}

		#endregion	// end methods exposed to FormContainer

		#region WizardNavigationInterface Related

		/// <summary>
		/// API to disable buttons
		/// </summary>
		/// <returns></returns>
		public int DisableWizardOnNavigation()
		{
			// Locks navigation while the container works. PerformPageLoadActions restores the
			// panel and the cursor, and ShowButtons re-enables Next and Back according to their
			// modes.
			btnNext.Enabled=false;
			btnBack.Enabled=false;
			PagePanel.Enabled=false;
			this.Cursor = Cursors.WaitCursor;

			return (UMIEnum.SUCCESS);
		}

		#endregion

		#region window event handlers declaration
		private void btnNext_Click(object sender, System.EventArgs eventArg)
		{
			// The press is only forwarded; moving between pages is left to the container.
			ownerContainer.NotifyButtonEvent(ButtonEvents.Next, treatFinishAsNext);
		}
	
		private void btnBack_Click(object sender, System.EventArgs eventArg)
		{
			ownerContainer.NotifyButtonEvent(ButtonEvents.Back, treatFinishAsNext);
		}

		/// <summary>
		/// Empty because the button's DialogResult of Cancel closes the form, and
		/// FormWizard_FormClosing turns that close into the cancel or finish notification.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs eventArg)
		{

		}
		private void btnHelp_Click(object sender, System.EventArgs eventArg)
		{
			//call to help API
			Help.ShowHelp(this, ownerContainer.GetHelpFilePath(), HelpNavigator.TopicId, ownerContainer.GetHelpId());

			ownerContainer.NotifyButtonEvent(ButtonEvents.Help, treatFinishAsNext);
		}
		
		/// <summary>
		/// method to fire cancel event
		/// </summary>
		private void FireCancelEvent()
		{
            string strMethodName = "FireCancelEvent";
			DbgLogger.LogEntry(strMethodName);
			// Each subscriber is invoked separately and is not waited for. A target implementing
			// ISynchronizeInvoke, such as a control, gets the call marshalled to its own thread;
			// any other subscriber is started through the delegate's asynchronous BeginInvoke. The
			// EventArgs argument is passed as null.
			if(cancelEvent != null)
			{
				foreach (CancelEventHandler del in cancelEvent.GetInvocationList())
				{
					ISynchronizeInvoke target = del.Target as ISynchronizeInvoke;

					if (target != null)
					{
						// Marshal to the target's thread
						target.BeginInvoke(del, new object[] { this, null });
					}
					else
					{
						// Handle asynchronous event
						del.BeginInvoke(this, null, null, null);
					}
				}
			}

            DbgLogger.LogExit(strMethodName);
		}

		/// <summary>
		/// Vetoes every close whose DialogResult is Cancel. That includes the Cancel/Finish button,
		/// Escape through CancelButton and the title bar close box of a modal dialog. Depending on
		/// what the shared button currently shows, the close becomes a cancel event or a Finish
		/// notification. After HandleFinish sets isDestroyTriggered, no close is vetoed.
		/// </summary>
		private void FormWizard_FormClosing(object sender, FormClosingEventArgs eventArg)
		{
			if(!isDestroyTriggered)
			{
				if(this.DialogResult == DialogResult.Cancel)
				{
					//fire appropiate event
					if (!isFinishShown)
					{
						FireCancelEvent();
					}
					else
					{
						ownerContainer.NotifyButtonEvent(ButtonEvents.Finish, treatFinishAsNext);
					}

					eventArg.Cancel=true;
				}
			}
		}
        #endregion // end window event handlers declaration

        #region event handlers
        //handlers for events fired by FormGuiContainer, these are registered through wizard form
        public int HandleShowPage(object sender, ShowPageEventArgs eventArg)
        {
            //prepare the next page for showing
            FormContainer ownerContainer = sender as FormContainer;
            // The form is looked up from the sender rather than taken from this.
            FormWizard wizard = ownerContainer.GetFormWizard();

            // A new page hides the previous one, is placed and loaded, then flagged active and
            // shown. Otherwise the same page only has its buttons, status and activation
            // refreshed, for example after DisableWizardOnNavigation.
            if (eventArg.IsNewPage)
            {
                if (wizard.currentPage != null)
                {
                    (wizard.currentPage as WizardPage).Hide();
                }

                wizard.ShowNewPage(ownerContainer);
                wizard.PerformPageLoadActions(ownerContainer);
                (wizard.currentPage as WizardPage).SetPageActiveFlag(true);
                (wizard.currentPage as WizardPage).Show();
            }
            else
            {
                wizard.PerformPageLoadActions(ownerContainer);
            }

            return UMIEnum.SUCCESS;
        }

        public int HandleChangeBtn(object sender, WizardEventArgs eventArg)
        {
            FormContainer ownerContainer = sender as FormContainer;
            // Recomputes every button from the container's current packed mode value.
            ShowButtons(ownerContainer);
            return UMIEnum.SUCCESS;
        }

        //UM related handling
        public int HandleFinish(object sender, WizardEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard wizard = ownerContainer.GetFormWizard();

            // Setting the flag before Dispose stops FormWizard_FormClosing from vetoing any later
            // close of this form.
            isDestroyTriggered = true;
            wizard.Dispose();

            return UMIEnum.SUCCESS;
        }


        //The method gets triggered from FormContainer
        public int HandleUpdateStatus(object sender, ShowStatusEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard wizard = ownerContainer.GetFormWizard();

            //add default icon
            Bitmap msgIcon = statusMsgImage;
            // The info image is the fallback when the event carries no icon; SetStatus still drops
            // it if the status text is empty.
            if (eventArg.Icon != null)
            {
                msgIcon = eventArg.Icon;
            }

            wizard.SetStatus(eventArg.Status, msgIcon);

            return UMIEnum.SUCCESS;
        }

        public int HandleSetTitles(object sender, SetTitlesEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard wizard = ownerContainer.GetFormWizard();

            // A null title or subtitle leaves that label unchanged.
            if (eventArg.title != null)
            {
                wizard.lblTitle.Text = eventArg.title;
            }

            if (eventArg.subTitle != null)
            {
                wizard.lblSubTitle.Text = eventArg.subTitle;
            }

            return UMIEnum.SUCCESS;
        }


        public int HandleClickBtn(object sender, ClickBtnEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard wizard = ownerContainer.GetFormWizard();

            Button btnToClick = null;

            // Only Back, Next and Cancel can be clicked this way; other identifiers do nothing.
            // PerformClick has no effect on a hidden or disabled button, and a click on Cancel
            // reaches the closing handler through its DialogResult.
            if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Back)
            {
                btnToClick = btnBack;
            }
            else if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Next)
            {
                btnToClick = btnNext;
            }
            else if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Cancel)
            {
                btnToClick = btnCancel;
            }

            if (btnToClick != null)
            {
                btnToClick.PerformClick();
            }

            return UMIEnum.SUCCESS;
        }


        public int HandleUpdateBtnLabel(object sender, UpdateBtnLabelEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard wizard = ownerContainer.GetFormWizard();

            Button btnToChangeLabel = null;
            string labelToShow = eventArg.label;

            // A null label restores that button's default resource caption. Identifiers other than
            // Back, Next and Cancel are ignored.
            if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Back)
            {
                btnToChangeLabel = btnBack;

                if (labelToShow == null)
                {
                    labelToShow = Properties.Resources.Back;
                }
            }
            else if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Next)
            {
                btnToChangeLabel = btnNext;

                if (labelToShow == null)
                {
                    labelToShow = Properties.Resources.Next;
                }
            }
            else if (eventArg.btnIdentifier == CCCommonInterfaces.enumButtonPos.Cancel)
            {
                btnToChangeLabel = btnCancel;

                if (labelToShow == null)
                {
                    labelToShow = Properties.Resources.Cancel;
                }
            }

            if (btnToChangeLabel != null)
            {
                btnToChangeLabel.Text = labelToShow;
            }

            return UMIEnum.SUCCESS;
        }

        //This method is use for showing message boxes from FormContainer,
        //these calls are forwarded to MsgBox
        public ButtonClickInfo HandleShowMessage(object sender, MsgEventArgs eventArg)
        {
            FormContainer ownerContainer = (FormContainer)sender;
            FormWizard formWizard = ownerContainer.GetFormWizard();
            // An empty caption falls back to the wizard title. The owner window defaults to this
            // form unless the event supplies a parent handle.
            string caption = eventArg.Caption;

            //show the caption of the wizard if caption not gven
            if (caption == null || caption.Length == 0)
            {
                caption = formWizard.Text;
            }

            //get the owner window
            IWin32Window winHandle = this;
            if (eventArg.ParentWnd != null && eventArg.ParentWnd.WndHandle != null)
            {
                winHandle = eventArg.ParentWnd.WndHandle;
            }

            ButtonClickInfo btnClick = new ButtonClickInfo();
            btnClick.ButtonClicked = MsgBox.ShowMessage(
                winHandle,

                //params to configure the message box
                eventArg.Message,
                caption,
                eventArg.BtnInfo,
                eventArg.DefaultBtn,
                eventArg.Icon,
                eventArg.HelpLink,
                null);


            //notify the cancel to the wizard
            if (eventArg.isCancelEvent && btnClick.ButtonClicked == CCCommonInterfaces.enumMSGResults.MB_IDYES)
            {
                // Cancel is forwarded only when the caller marked the message as a cancel prompt
                // and the user answered Yes to it.
                ownerContainer.NotifyButtonEvent(ButtonEvents.Cancel, treatFinishAsNext);
            }

            // The container receives the pressed button inside ButtonClickInfo.
            return btnClick;
        }


        private void LogLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // A missing log file is reported through DbgLogger.LogFatalError before the path is
            // passed to Process.Start to be opened.
            if (!System.IO.File.Exists(DbgLogger.GetLogFile()))
            {
                DbgLogger.LogFatalError("LogLinkLabel_LinkClicked", "log file was deleted, recreating it");
            }

            System.Diagnostics.Process.Start(DbgLogger.GetLogFile());
        }
        #endregion

    }
}
