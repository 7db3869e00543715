using System;
using System.Windows.Forms;
using CCCommonInterfaces;
using LogFrmWork;


namespace FormContainer
{
    /// <summary>
    /// Event Handler for PreShowPage Event
    /// </summary>
    [Serializable]
    public delegate int ShowPageEventHandler(object sender, ShowPageEventArgs eventArg);


    /// <summary>
    /// Buttons Events
    /// </summary>
    public enum ButtonEvents
    {
        /// <summary>
        /// These names identify which wizard navigation button an event refers to.
        /// </summary>
        Next,
        Back,
        Cancel,
        Finish,
        Help
    }


    /// <summary>
    /// Event Handler for UpdateStatus Event
    /// </summary>
    [Serializable]
    public delegate int UpdateStatusEventHandler(object sender, ShowStatusEventArgs eventArg);

    /// <summary>
    /// Unlike the other handlers, this one returns a ButtonClickInfo rather than an int status, so
    /// the caller receives the button the user chose.
    /// </summary>
    [Serializable]
    public delegate ButtonClickInfo ShowMsgEventHandler(object sender, MsgEventArgs eventArg);

    /// <summary>
    /// Interface implemented by wizard page
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>
        /// Notification of page being made active
        /// Return false to block active state.
        /// </summary>
        bool OnSetActive();

        /// <summary>
        /// Called when attempt is made to go to next page.
        /// </summary>
        int OnWizardNext();

        /// <summary>
        /// Called when attempt is made to go to previous page.
        /// </summary>
        int OnWizardBack();

        /// <summary>
        /// Called when attempt is made to finish the wizard
        /// </summary>
        int OnWizardFinish();

        /// <summary>
        /// Called when attempt is made to cancel the wizard
        /// </summary>
        void OnWizardCancel();

        /// <summary>
        /// Called when attempt is made to Query cancel the wizard
        /// </summary>
        bool OnQueryCancel();

        /// <summary>
        /// Called when attempt is made to set parent container
        /// </summary>
        void SetParentContainer(FormContainer guiContainer);

        /// <summary>
        /// Called to Set Step
        /// </summary>
        void SetStep(IWizardStep formStep);


        /// <summary>
        /// Called to Get Step
        /// </summary>
        IWizardStep GetStep();


        /// <summary>
        /// Get title from page
        /// </summary>
        string GetTitle();

        /// <summary>
        /// Get subtitle from page
        /// </summary>
        string GetSubTitle();

        /// <summary>
        /// Get title to be shown in LHS bar
        /// </summary>
        string GetLhsString();

        /// <summary>
        /// Check whether page is added or not
        /// </summary>
        bool IsAdded();

        /// <summary>
        /// Mark the page as added
        /// </summary>
        void MarkPageAddedFlag();

        /// <summary>
        /// (methods to update error label) 
        /// </summary>
        /// <param name="control">Control on the page for which new error string is set, if null then the error string corresponds to the page</param>
        /// <param name="errString">New Error string.</param>
        void UpdateError(Control control, string errString);
        /// <summary>
        /// Shorthand for setting an error string that belongs to the page as a whole rather than to
        /// one control.
        /// </summary>
        void UpdateError(string errString);

        /// <summary>
        /// Clear the existing error string.
        /// </summary>
        void ClearError();

        /// <summary>
        /// Returns whether the page is active in Sap or Pda mode
        /// </summary>
        bool IsPageActive();
    }

    /// <summary>
    /// Adds access to the wizard page that owns the step on top of the shared step contract.
    /// IWizardPage.SetStep and GetStep hold the link in the other direction.
    /// </summary>
    public interface IWizardStep : CCCommonInterfaces.IStep
    {
        /// <summary>
        /// Returns the concrete WizardPage type, not the IWizardPage interface.
        /// </summary>
        WizardPage GetPage();
    }



    /// <summary>
    /// Event Handler for ChangeBtns Event
    /// </summary>
    [Serializable]
    public delegate int ChangeBtnEventHandler(object sender, WizardEventArgs eventArg);

    /// <summary>
    /// Event Handler for SetTitles Event
    /// </summary>
    [Serializable]
    public delegate int SetTitlesEventHandler(object sender, SetTitlesEventArgs eventArg);

    /// <summary>
    /// Event Handler for ClickBtn Event
    /// </summary>
    [Serializable]
    public delegate int ClickBtnEventHandler(object sender, ClickBtnEventArgs eventArg);


    /// <summary>
    /// Event Handler for UpdateLabel Event
    /// </summary>
    [Serializable]
    public delegate int UpdateBtnLabelEventHandler(object sender, UpdateBtnLabelEventArgs eventArg);

    /// <summary>
    /// Event Handler for Cancel Event
    /// </summary>
    [Serializable]
    public delegate int CancelEventHandler(object sender, CancelEventArgs eventArg);

    /// <summary>
    /// Event Handler for Finish Event
    /// </summary>
    [Serializable]
    public delegate int FinishEventHandler(object sender, WizardEventArgs eventArg);
}
