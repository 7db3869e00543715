using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace FormContainer
{
/// <summary>
/// Base page hosted by the wizard container.
/// </summary>
public class WizardPage : System.Windows.Forms.UserControl,
                          IWizardPage
{
    private FormContainer       guiContainer   = null;                     // Container that holds App specific page
    /// <summary>
    /// Static, so every page shares one provider: an error set on one page's control stays until
    /// any page calls ClearError.
    /// </summary>
    private static ErrorProvider errorProvider  = new ErrorProvider();     // Shared across all pages
    private IWizardStep
                                formStep       = null;                     // UMI Pkg passed in to a Form gets sent here, which user has to cast to App specific Pkg if he wants to read/write to Package
    private bool                isAdded        = false;                    // Set to true if this page has been added to the container
    private bool                isActive       = false;                    // Set to true when the page is active (i.e. being displayed in the container)
    private System.ComponentModel.IContainer components = null;
    protected string            title          = "";                       // Title
    protected string            subTitle       = "";                       // sub-Title
    
    // designer needs public default ctor
    public WizardPage()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        title = "";
        subTitle = "";
    }

    /// <summary>
    /// Wizardpage with the input page title and subtitle
    /// </summary>
    public WizardPage(string strTitle, string strSubTitle)
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        // Values are stored as given, so a null title comes back as null from GetTitle.
        title = strTitle;
        subTitle = strSubTitle;
    }

    /// <summary>
    /// GUI coder should return false if page is not yet ready to be presented to the user (e.g. if some condition is not met).
    /// </summary>
    public virtual bool OnSetActive()
    {
        // By default a page is always ready to be shown.
        return true;
    }

    /// <summary>
    /// GUI coder - Do error checking here and send errors back to user using errorProvider
    ///           - If success,
    ///               and if more pages available, call MarkPageAllowed() on the next page,
    ///               and after typecasting formStep, populate the package here
    /// </summary>
    public virtual int OnWizardNext()
    {
        return 0;
    }

    /// <summary>
    /// GUI coder - If success
    ///             if more pages before this one were available, call MarkPageAllowed() on the previous one
    /// </summary>
    public virtual int OnWizardBack()
    {
        return 0;
    }

    /// <summary>
    /// GUI coder - If success, and if UI deals with pkgs, do error checking and unconditional write
    /// </summary>
    public virtual int OnWizardFinish()
    {
        return 0;
    }

    /// <summary>
    /// GUI coder - do writes silently if any
    /// </summary>
    public virtual void OnWizardCancel()
    {
    }

    // Called when the user clicks Cancel or presses Escape.  Return true if OK to cancel; return false if not OK to cancel.
    public virtual bool OnQueryCancel()
    {
        // By default cancelling is always allowed.
        return true;
    }

    /// <summary>
    /// store a reference to Container's GUI
    /// </summary>
    public virtual void SetParentContainer(FormContainer guiContainer)
    {
        this.guiContainer = guiContainer;
    }

    /// <summary>
    /// returns this WizardPage's title
    /// </summary>
    public virtual string GetTitle()
    {
        return title;
    }

    /// <summary>
    /// returns this WizardPage's sub-title
    /// </summary>
    public virtual string GetSubTitle()
    {
        return subTitle;
    }

    /// <summary>
    /// What to put in the Left Hand Side?
    /// </summary>
    public virtual string GetLhsString()
    {
        return "";
    }

    /// <summary>
    /// returns this page's step
    /// </summary>
    public virtual IWizardStep GetStep()
    {
        return formStep;
    }

    /// <summary>
    /// called by FormContainer to set Step
    /// </summary>
    public virtual void SetStep(IWizardStep formStep)
    {
        this.formStep = formStep;
    }

    // Is the page added to the Collection Array?  Avoid dups
    public virtual bool IsAdded()
    {
        // The flag only ever goes from false to true, so a page counts as added for the rest of
        // its life.
        return isAdded;
    }

    // Called after the page has been added to the Collection Array. 
    public virtual void MarkPageAddedFlag()
    {
        isAdded = true;
    }

    /// <summary>
    /// GUI coder can call this method if failure to control, so he doesn't have to declare his own error provider
    /// </summary>
    // delegate for using errorProvider 
    [System.Runtime.InteropServices.ComVisible(false)]
    private delegate void UpdateErrorDelegate(Control control, String errString);
    
    // UpdateError uses this delegate
    [System.Runtime.InteropServices.ComVisible(false)]
    private void OnUpdateError(Control control, String errString)
    {
        errorProvider.SetError(control, errString);
        // Needs SetParentContainer to have run first, since guiContainer is used here without a
        // null check.
        guiContainer.UpdateStatus(errString, errorProvider.Icon.ToBitmap());
        // Moves focus to the control in error so the user lands on the field to correct.
        control.Select();
    }
    
    public virtual void UpdateError(Control control, String errString)
    {
        // ErrorProvider and the status bar must be updated on the thread that owns the control, so
        // calls from other threads are marshalled there.
        if (control.InvokeRequired)
        {
            UpdateErrorDelegate updateError = new UpdateErrorDelegate(OnUpdateError);
            // The argument order has to match the delegate signature: control first, then the
            // message.
            object[] args = new object[2];
            args[0] = control;
            args[1] = errString;
            // Invoke is synchronous, so the calling thread waits until the error is shown.
            control.Invoke(updateError, args);
       }
        else
        {
            OnUpdateError(control, errString);
        }    
    }

    /// <summary>
    /// GUI coder can call this method, to set global status
    /// </summary>
    public virtual void UpdateError(String errString)
    {
        // Sets only the status bar with no field marked, and also needs the container to be set.
        guiContainer.UpdateStatus(errString, errorProvider.Icon.ToBitmap());
    }

    /// <summary>
    /// GUI coder can call this
    /// </summary>
    public virtual void ClearError()
    {
        // Because the provider is shared, this clears field errors set by every page, not only
        // this one.
        errorProvider.Clear();  // clear all errors
        // Unlike UpdateError, this still works before the page is attached to a container.
        if (guiContainer != null)
        {
            guiContainer.UpdateStatus("");  // clear the status bar as well   
        }
    }

    // Activation and Deactivation flag
    public virtual void SetPageActiveFlag(bool isActive)
    {
        this.isActive = isActive;
    }

    // Is the page active?
    public virtual bool IsPageActive()
    {
        return isActive;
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

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage));
        this.SuspendLayout();
        // 
        // WizardPage
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "WizardPage";
        this.ResumeLayout(false);

    }
    #endregion
}
}
