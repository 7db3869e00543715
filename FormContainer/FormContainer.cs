/*
 * Runs engine-driven wizard steps inside a Windows Forms wizard that lives on its own STA thread.
 * The engine registers steps with AddPage, then calls ShowPage for each step. While no form is
 * registered, ShowPage loads solution-wide settings and starts the form thread with this container
 * as its argument; after that it reloads per-page titles, buttons and the left-hand list and
 * raises ShowPageEvent. The form reads that state through the accessor region and reports button
 * presses through NotifyButtonEvent, which asks the page and then tells the engine via
 * OnGUIStepDone. Engine-side updates reach the form through events marshalled with
 * ISynchronizeInvoke, and the static LockWizardForm semaphore serialises page shows and message
 * boxes.
 */
namespace FormContainer
{
    using CCCommonInterfaces;
    using LogFrmWork;
    using Alvovio.CCF.UMIFramework;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Implements ICCGUIStepContainer for the engine and also serves as the data source for
    /// FormWizard. The engine thread writes page state here and the form thread reads it through
    /// the getter methods.
    /// </summary>
    public class FormContainer : ICCGUIStepContainer
    {
        private IContextInfo contextInfo;
        private FormWizard wizardForm;
        private Thread wizardFormThread;
        /// <summary>
        /// Step currently displayed; every Handle* method and PerformPageLoadOperations
        /// dereferences it, so ShowPage must have set it first.
        /// </summary>
        private IWizardStep currentStep;
        /// <summary>
        /// Ordered step-info keys for the left-hand list; ShowPage replaces it only when given a
        /// non-null list, so a null argument keeps the previous order.
        /// </summary>
        private IList lhsList;
        private ICCEngineGUICallBack engineCallback;
        /// <summary>
        /// Button mode code handed to the form through GetButtonModes; PerformPageLoadOperations,
        /// OnMasterStepsDone and UpdateButtons overwrite it.
        /// </summary>
        private int buttonLayout;
        private string nextBtnText;
        private string title;
        private string subTitle;
        private string wizardTitle;
        private ResourceManager wizardConfigResManager;
        private WizardLayout wizardLayout;
        private IStep solutionStep;
        private DataRow solnInfoRow;
        private ResourceManager solnStepDefaultResManager;
        private ResourceManager solnStepOverrideResManager;
        private CultureInfo culture;
        /// <summary>
        /// Parallel to lhsGuiStepList: index i of both lists describes the same left-hand entry,
        /// and ConstructLhs always adds to both together.
        /// </summary>
        private ArrayList lhsStringList;
        private ArrayList lhsGuiStepList;
        /// <summary>
        /// Index into lhsStringList of the entry that owns the current step, set by ConstructLhs;
        /// it keeps its old value if the current key is not found.
        /// </summary>
        private int activePagePointer;
        /// <summary>
        /// Maps the low 32 bits of a step-info key (boxed int) to the registered IWizardStep;
        /// AddPage fills it and ConstructLhs reads it.
        /// </summary>
        private Hashtable stepNumVsStepObjMap;
        private string helpFilePath;
        private string helpFileFolderPath;
        private string helpID;
        private UMIMessageBox umiMessageBox;
        /// <summary>
        /// Set by HandleCancel and by a real finish; once true, ShowPage only reports completion to
        /// the engine and FireShowMessage shows nothing.
        /// </summary>
        private bool isWizardClosed;
        private ShowPageEventHandler showPageHandler;
        private FinishEventHandler finishHandler;
        private ChangeBtnEventHandler changeBtnHandler;
        private UpdateStatusEventHandler updateStatusHandler;
        private ShowMsgEventHandler showMsgHandler;
        private UpdateBtnLabelEventHandler updateBtnLabelHandler;
        private ClickBtnEventHandler clickBtnHandler;
        private SetTitlesEventHandler setTitlesHandler;
        /// <summary>
        /// Name of the override resource currently loaded, compared with the solution row so the
        /// override ResourceManager is rebuilt only when the name changes.
        /// </summary>
        private string userSpecifiedResName = "";

        public event UpdateBtnLabelEventHandler UpdateBtnLabelEvent {
            // Synchronized accessors lock on this instance, so concurrent subscribe and
            // unsubscribe from the engine and form threads do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.updateBtnLabelHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.updateBtnLabelHandler -= value;
            }
        }

        // Used to synchronize between wizard form dialog and show message api called
        public static Semaphore LockWizardForm = new Semaphore(1, 1);

        public FormContainer()
        {
            // wizardForm stays null until the form thread calls SetFormWizard; ShowPage and
            // ShowMessage branch on that null.
            this.stepNumVsStepObjMap = new Hashtable();
            this.wizardForm = null;
        }

        public virtual int AddPage(IStep step)
        {
            DbgLogger.LogEntry("AddPage");
            DbgLogger.LogInfo("AddPage", "add page called for : " + step);

            // Only IWizardStep instances can be shown; any other step is reported in a message box
            // and rejected with GUIStepException.
            IWizardStep wizStep = step as IWizardStep;

            if (wizStep == null)
            {
                string stepName = step.ToString();
                System.Windows.Forms.MessageBox.Show(stepName + "\nGui step is not of type CFormGUIStep");
                throw new GUIStepException((stepName + "Gui step is not of type WizardPageStep"), null);
            }

            Hashtable stepInfo = wizStep.GetStepInfo();

            // A step with no step-info rows is not cached, so it can never be resolved later by
            // ConstructLhs.
            if (stepInfo.Count > 0)
            {
                // Take the step number from the first key and store this code in cache
                IDictionaryEnumerator mapEnum = stepInfo.GetEnumerator();
                // Hashtable enumeration order is not defined, so this takes whichever key the
                // enumerator yields first; the low 32 bits are assumed to be the same for every
                // key of one step.
                mapEnum.MoveNext();
                long stepInfoKey = (long)(mapEnum.Key);
                // Keeps the low 32 bits of the key: 0x0000000500000003 gives step number 3. A low
                // half above int.MaxValue wraps to a negative number in this unchecked cast.
                int stepNo = (int)(stepInfoKey & 0xFFFFFFFF);
                object iCodeKey = stepNo;
                // Hashtable.Add throws ArgumentException if a step with the same number was
                // already added, so each step number may be registered once.
                this.stepNumVsStepObjMap.Add(iCodeKey, wizStep);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Step " + step + " never used in any execution");
                DbgLogger.LogInfo("AddPage", "Step " + step + " never used in any execution");
            }

            DbgLogger.LogExit("AddPage");
            return 0;
        }

        public event ShowPageEventHandler ShowPageEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.showPageHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.showPageHandler -= value;
            }
        }

        public virtual int ShowPage(IStep step, IList lhsList)
        {
            DbgLogger.LogEntry("ShowPage");
            DbgLogger.LogInfo("ShowPage", "showing page : " + step);
            // Held until the end of the page show, including the synchronous Invoke onto the form
            // thread; a Semaphore has no owner and is not reentrant, so nothing reached from this
            // block may wait on LockWizardForm again.
            LockWizardForm.WaitOne();

            try
            {
                if (this.isWizardClosed)
                {
                    DbgLogger.LogError("ShowPage", "show page aborted as wizard is already closed. Marking page show operation complete");
                    // The 3 passed here is the completion code the engine receives for a page that
                    // was never shown because the wizard had closed.
                    engineCallback.OnGUIStepDone(step, 3, null);
                }
                else if (step == null)
                {
                    // A null step re-shows the current page; IsNewPage false tells handlers no
                    // page data was reloaded.
                    ShowPageEventArgs args = new ShowPageEventArgs();
                    args.IsNewPage = false;
                    FireShowPageEvent(args);
                }
                else
                {
                    currentStep = step as IWizardStep;

                    if (lhsList != null)
                    {
                        this.lhsList = lhsList;
                    }

                    // First display: the form does not exist yet, so the thread is created here
                    // and the form registers itself later through SetFormWizard.
                    if (this.wizardForm == null)
                    {
                        this.isWizardClosed = false;
                        ParameterizedThreadStart threadStart = new ParameterizedThreadStart(FormWizard.ShowWizard);
                        this.wizardFormThread = new Thread(threadStart);
                        wizardFormThread.Name = ConstantValues.ThreadName;
                        // Windows Forms needs a single-threaded apartment; TrySetApartmentState
                        // must run before Start to take effect.
                        wizardFormThread.TrySetApartmentState(ApartmentState.STA);

                        // Both load steps run before Start so the form thread finds titles,
                        // buttons, layout and left-hand entries already filled in when it reads
                        // them.
                        PerformWizardLoadOperation();
                        PerformPageLoadOperations();

                        wizardFormThread.Start(this);
                    }
                    else
                    {
                        // Existing form: reload the page data first, then raise ShowPageEvent so
                        // handlers read the fresh values.
                        PerformPageLoadOperations();

                        ShowPageEventArgs args = new ShowPageEventArgs();
                        args.IsNewPage = true;
                        FireShowPageEvent(args);
                    }
                }
            }
            catch (Exception ex)
            {
                DbgLogger.LogFatalError("ShowPage", ex.Message);
                // Any failure, including one from a GUI-thread handler, is rethrown as
                // GUIStepException; the finally still releases the semaphore.
                throw new GUIStepException("Exception in ShowPage" + ex.Message, ex);
            }
            finally
            {
                LockWizardForm.Release();
            }
            DbgLogger.LogExit("ShowPage");
            return 0;
        }

        public event FinishEventHandler FinishEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.finishHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.finishHandler -= value;
            }
        }

        public virtual int Finish()
        {
            DbgLogger.LogEntry("Finish");
            if (finishHandler != null)
            {
                WizardEventArgs e = null;
                // Marshals onto the handler's thread when its target is a control that requires
                // it; Target of a multicast delegate is the target of its last handler only.
                ISynchronizeInvoke invoke = finishHandler.Target as ISynchronizeInvoke;
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    // Invoke is synchronous, so Finish returns only after the form has handled the
                    // event; the event args are always null here.
                    invoke.Invoke(finishHandler, new object[] { this, e });
                }
                else
                {
                    finishHandler(this, e);
                }
            }
            DbgLogger.LogExit("Finish");
            return 0;
        }

        public virtual int OnMasterStepsDone(IStep step)
        {
            DbgLogger.LogEntry("OnMasterStepsDone");

            Hashtable stepInfo = step.GetStepInfo();
            long stepKey = step.GetStepInfoKey();
            // Reads the row for the step's own key; a non-null MasterCompleteMode replaces the
            // current button mode and the form is told to redraw the buttons.
            DataRow row = (DataRow)stepInfo[stepKey];
            if (!row.IsNull(ConstantValues.MasterCompleteMode))
            {
                int buttonMode = (int)row[ConstantValues.MasterCompleteMode];
                this.buttonLayout = buttonMode;
                FireChangeBtnEvent();
            }

            DbgLogger.LogExit("OnMasterStepsDone");
            return 0;
        }

        public virtual int SetContext(IContextInfo i_objCtxt)
        {
            this.contextInfo = i_objCtxt;

            object objResult = null;
            // Pulls the log context out of the engine context so DbgLogger writes to the engine's
            // log; this must run before any other logging call is useful.
            contextInfo.GetValue(enumContext.ctxLog, ref objResult);
            DbgLogger.SetLogContext(objResult as ILogContext);

            return 0;
        }

        public virtual int UpdateStatus(string strStatus)
        {
            // Forwards with no icon, which the form receives as a null Icon.
            UpdateStatus(strStatus, null);
            return 0;
        }

        public virtual int UpdateStatus(string strStatus, object hIcon)
        {
            DbgLogger.LogEntry("UpdateStatus");
            if (updateStatusHandler != null)
            {
                ShowStatusEventArgs args = new ShowStatusEventArgs();
                args.Status = strStatus;
                // Only a Bitmap icon is passed on; any other object becomes null.
                args.Icon = hIcon as Bitmap;
                ISynchronizeInvoke invoke = updateStatusHandler.Target as ISynchronizeInvoke;
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    invoke.Invoke(updateStatusHandler, new object[] { this, args });
                }
                else
                {
                    updateStatusHandler(this, args);
                }
            }
            DbgLogger.LogExit("UpdateStatus");
            return 0;
        }

        public virtual int UpdateProgressStatus(string status)
        {
            // Same path as UpdateStatus, with the animated progress image from this assembly's
            // resources as the icon.
            UpdateStatus(status, global::FormContainer.Properties.Resources.progress_ani);
            return 0;
        }

        public virtual int UpdateButtons(int mode)
        {
            // Stores the mode first because the change-button handler reads it back through
            // GetButtonModes rather than from event args.
            this.buttonLayout = mode;
            FireChangeBtnEvent();
            return 0;
        }

        private int FireUpdateBtnLabelEvent(enumButtonPos btnIdentifier, string btnLabel)
        {
            DbgLogger.LogEntry("FireUpdateBtnLabelEvent");
            if (updateBtnLabelHandler != null)
            {
                UpdateBtnLabelEventArgs e = new UpdateBtnLabelEventArgs();
                // A null label is how ClearBtnLabel asks the form to drop a custom label.
                e.label = btnLabel;
                e.btnIdentifier = btnIdentifier;
                ISynchronizeInvoke invoke = updateBtnLabelHandler.Target as ISynchronizeInvoke;
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    invoke.Invoke(updateBtnLabelHandler, new object[] { this, e });
                }
                else
                {
                    updateBtnLabelHandler(this, e);
                }
            }
            DbgLogger.LogExit("FireUpdateBtnLabelEvent");
            return 0;
        }

        private int FireClickBtnEvent(enumButtonPos btnIdentifier)
        {
            string methodName = "FireClickEvent";
            DbgLogger.LogEntry(methodName);
            if (clickBtnHandler != null)
            {
                ClickBtnEventArgs args = new ClickBtnEventArgs();
                args.btnIdentifier = btnIdentifier;
                ISynchronizeInvoke invoke = clickBtnHandler.Target as ISynchronizeInvoke;
                // Same marshalling pattern as the other Fire methods; Invoke blocks until the form
                // has performed the click.
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    invoke.Invoke(clickBtnHandler, new object[] { this, args });
                }
                else
                {
                    clickBtnHandler(this, args);
                }
            }
            DbgLogger.LogExit(methodName);
            return 0;
        }

        /// <summary>
        /// This api is used by the solutions to set the title and subtitle of the wizard.
        /// Both arguments are optional and can be passed as null depending on what needs to be updated.
        /// </summary>
        private int FireSetTitlesEvent(string title, string subTitle)
        {
            // A null title or subtitle leaves that part unchanged on the form, which is how
            // SetTitle and SetSubTitle update one part alone.
            string methodName = "FireSetTitlesEvent";
            DbgLogger.LogEntry(methodName);
            if (setTitlesHandler != null)
            {
                SetTitlesEventArgs args = new SetTitlesEventArgs();
                args.title = title;
                args.subTitle = subTitle;
                ISynchronizeInvoke invoke = setTitlesHandler.Target as ISynchronizeInvoke;
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    invoke.Invoke(setTitlesHandler, new object[] { this, args });
                }
                else
                {
                    setTitlesHandler(this, args);
                }
            }
            DbgLogger.LogExit(methodName);
            return 0;
        }

        public virtual void SetBtnLabel(enumButtonPos btnIdentifier, string btnLabel)
        {
            FireUpdateBtnLabelEvent(btnIdentifier, btnLabel);
        }

        public virtual void ClearBtnLabel(enumButtonPos btnIdentifier)
        {
            SetBtnLabel(btnIdentifier, null);
        }

        public virtual void ClickButton(enumButtonPos btnIdentifier)
        {
            FireClickBtnEvent(btnIdentifier);
        }

        public virtual void SetTitle(string title)
        {
            FireSetTitlesEvent(title, null);
        }

        public virtual void SetSubTitle(string subTitle)
        {
            FireSetTitlesEvent(null, subTitle);
        }

        // ICCEngine<-->ICCGUIStepContainer Callback interface
        public virtual int SetOwner(ICCEngineGUICallBack callBackObject)
        {
            // Every Handle* method and the closed-wizard path of ShowPage call back through this
            // object, so it must be set before the first ShowPage.
            this.engineCallback = callBackObject;
            return 0;
        }

        public virtual enumMSGResults ShowMessage(object wndParent, string strMessageText, string strCaption, enumMSGFLAGS msgBtn,
            enumMSGDEFAULTBTN msgDefault, enumMSGICON msgIcon, string strHelpLink, object argNameValuePair)
        {
            DbgLogger.LogEntry("ShowMessage");
            // MB_IDCANCEL is the result when nothing is shown.
            enumMSGResults result = enumMSGResults.MB_IDCANCEL;
            // Before the form thread has registered its form, messages go straight to MsgBox.
            if (wizardForm == null)
            {
                // Before the form exists the message box has no parent, whatever wndParent was
                // passed; argNameValuePair is only used on this path.
                result = MsgBox.ShowMessage(null, strMessageText, strCaption, msgBtn,
                    msgDefault, msgIcon, strHelpLink, argNameValuePair);
            }
            else
            {
                // Once the form exists, messages go through the form's handler under
                // LockWizardForm; argNameValuePair is not forwarded on this path.
                result = FireShowMessage(wndParent, strMessageText, strCaption,
                    msgBtn, msgDefault, msgIcon, strHelpLink, false);
            }
            DbgLogger.LogExit("ShowMessage");
            return result;
        }

        private void PerformWizardLoadOperation()
        {
            DbgLogger.LogEntry("PerformWizardLoadOperation");

            object resultObject = null;
            // The same resultObject variable is reused for each context query; each GetValue call
            // overwrites it.
            this.contextInfo.GetValue(enumContext.ctxHelpPath, ref resultObject);
            this.helpFileFolderPath = resultObject as string;

            this.contextInfo.GetValue(enumContext.ctxSolnInfo, ref resultObject);
            this.solnInfoRow = resultObject as DataRow;

            // The solution plug-in supplies resources, culture and configuration; without it none
            // of the following settings are loaded.
            solutionStep = currentStep.GetSolnPlugin();

            if (solutionStep != null)
            {
                // Load resource from the soln step dll
                Type solnType = solutionStep.GetType();
                // Default strings come from the resource named "<plug-in namespace>.<StringRes>"
                // in the plug-in assembly, e.g. namespace Soln.Steps gives
                // "Soln.Steps.<StringRes>".
                string resName = string.Format("{0}.{1}", solnType.Namespace, ConstantValues.StringRes);
                this.solnStepDefaultResManager = new ResourceManager(resName, solnType.Assembly);

                int iLcid = solutionStep.GetLCID();
                // This culture is used for every later string lookup in GetSolnStepResourceString.
                culture = new CultureInfo(iLcid);

                if (!solnInfoRow.IsNull(ConstantValues.ResourceContext))
                {
                    string resContext = this.solnInfoRow[ConstantValues.ResourceContext] as string;
                    // The same override load is repeated in LoadSolutionRowChanges, which runs
                    // right after; the name check here makes that second load a no-op unless the
                    // row changed.
                    if (resContext != this.userSpecifiedResName)
                    {
                        try
                        {
                            resName = string.Format("{0}.{1}", solnType.Namespace, resContext);
                            this.solnStepOverrideResManager = new ResourceManager(resName, solnType.Assembly);
                            this.userSpecifiedResName = resContext;
                        }
                        catch (Exception ex)
                        {
                            DbgLogger.LogError("LoadSolutionStepChanges", ("Exception in loading specified resource : " + resContext) +
                                " , Reason " + ex.Message);
                        }
                    }
                }

                if (!solnInfoRow.IsNull(ConstantValues.FeatureTitle))
                {
                    string wizardTitleId = this.solnInfoRow[ConstantValues.FeatureTitle] as string;
                    if (wizardTitleId != null)
                    {
                        // Resolved through GetSolnStepResourceString, so the override resource
                        // wins and a missing id yields an empty title.
                        this.wizardTitle = GetSolnStepResourceString(wizardTitleId);
                    }
                }

                uint ccfFacilityCode = 0;
                if (!solnInfoRow.IsNull(ConstantValues.CCFFacilityCode))
                {
                    ccfFacilityCode = (UInt32)solnInfoRow[ConstantValues.CCFFacilityCode];
                    umiMessageBox = new UMIMessageBox(ccfFacilityCode);
                }
                else
                {
                    umiMessageBox = new UMIMessageBox(ConstantValues.GuiContainerFacility, (uint)enumCCFGlobals.CCF_PROD_ID);
                }

                if (!solnInfoRow.IsNull(ConstantValues.GuiContainerConfiguration))
                {
                    string wizardConfFilePath = solnInfoRow[ConstantValues.GuiContainerConfiguration] as string;
                    if (wizardConfFilePath != null)
                    {
                        // A name without a backslash is treated as relative to the executable's
                        // folder: argv[0] "C:\App\run.exe" and "layout.xml" give
                        // "C:\App\layout.xml".
                        if (!wizardConfFilePath.Contains("\\"))
                        {
                            // Support only relative path from the application folder
                            string[] cmdLineArguments = System.Environment.GetCommandLineArgs();
                            string appFullPath = cmdLineArguments[0];
                            int lastSepIndex = appFullPath.LastIndexOf("\\");
                            appFullPath = appFullPath.Substring(0, lastSepIndex + 1);
                            appFullPath = appFullPath + wizardConfFilePath;
                            wizardConfFilePath = appFullPath;
                        }
                        if (!File.Exists(wizardConfFilePath))
                        {
                            // A missing file is only logged; wizardLayout and
                            // wizardConfigResManager then stay null.
                            DbgLogger.LogError("GetWizardConfFilePath", "GUI container config file does not exist " + wizardConfFilePath);
                        }
                        else
                        {
                            LoadResourceManagerForWizardConfiguration(wizardConfFilePath);
                        }
                    }
                }
            }

            DbgLogger.LogExit("PerformWizardLoadOperation");
        }

        private void LoadResourceManagerForWizardConfiguration(string wizardConfFileName)
        {
            try
            {
                this.wizardLayout = new WizardLayout();
                // wizardLayout is assigned before ReadXml, so after a read failure it still refers
                // to the new object even though this method returns early.
                this.wizardLayout.ReadXml(wizardConfFileName);
            }
            catch (Exception ex)
            {
                DbgLogger.LogError("LoadResourceManagerForWizardConfiguration", "exception loading config file " + ex.Message);
                return;
            }

            // Exactly one WizardDialogConfiguration row is required; zero or several rows leave
            // wizardConfigResManager unset.
            if (this.wizardLayout.WizardDialogConfiguration.Count != 1)
            {
                DbgLogger.LogError("LoadResourceManagerForWizardConfiguration", "WizardDialogConfiguration count is not 1");
                return;
            }

            if (this.wizardLayout.WizardDialogConfiguration[0].IsConfigDllNameNull() ||
                this.wizardLayout.WizardDialogConfiguration[0].IsConfigDllResxNameNull())
            {
                DbgLogger.LogError("LoadResourceManagerForWizardConfiguration", "Either ConfigDllName is null or ConfigDllResxName is null");
                return;
            }

            Assembly configDll = null;
            try
            {
                // The DLL is loaded by assembly name, not by path, and its resource manager is
                // built from the configured resx name.
                configDll = Assembly.Load(wizardLayout.WizardDialogConfiguration[0].ConfigDllName);
                this.wizardConfigResManager = new ResourceManager(wizardLayout.WizardDialogConfiguration[0].ConfigDllResxName, configDll);
            }
            catch (Exception ex)
            {
                DbgLogger.LogError("LoadResourceManagerForWizardConfiguration", "Exception loading config DLL " + ex.Message);
                // A load failure leaves the wizard without configuration resources rather than
                // stopping the wizard.
                wizardConfigResManager = null;
            }
        }

        private void ConstructLhs(IList lstLhsInfo, long lCurrentStepKey)
        {
            DbgLogger.LogEntry("ConstructLhs");
            // Fresh lists are created on every call, so a list obtained earlier from GetLhsEntries
            // keeps its old contents.
            lhsStringList = new ArrayList();
            lhsGuiStepList = new ArrayList();

            // Tracks the last real entry added so consecutive steps with the same text collapse
            // into one left-hand item.
            string prevStepLhsString = "";

            for (int i = 0; i < lstLhsInfo.Count; i++)
            {
                long lStepInfoKey = (long)lstLhsInfo[i];
                int stepNo = (int)(lStepInfoKey & 0xFFFFFFFF);
                object iCodeKey = stepNo;
                // Each key must belong to a step registered through AddPage; the map uses the low
                // 32 bits while the step-info row below is looked up by the full key.
                IWizardStep wizStep = stepNumVsStepObjMap[iCodeKey] as IWizardStep;
                Hashtable stepInfo = wizStep.GetStepInfo();

                DataRow row = (DataRow)stepInfo[lstLhsInfo[i]];
                // Steps without an entry get the NoLhs marker and do not change prevStepLhsString,
                // so for "Setup", none, "Setup" the lists end as ["Setup", NoLhs].
                string LHSString = ConstantValues.NoLhs;
                if ((row != null) && !row.IsNull(ConstantValues.LhsEntry))
                {
                    string resString = row[ConstantValues.LhsEntry] as string;
                    resString = GetSolnStepResourceString(resString);

                    if (String.Compare(prevStepLhsString, resString) != 0)
                    {
                        LHSString = resString;
                        prevStepLhsString = resString;
                    }
                    else
                    {
                        // Null means skip: the step shares the previous item, e.g. A "Setup", B
                        // "Setup", C "Install" gives ["Setup","Install"].
                        LHSString = null;
                    }
                }

                if (LHSString != null)
                {
                    lhsStringList.Add(LHSString);
                    lhsGuiStepList.Add(wizStep);
                }

                if (lCurrentStepKey != -1)
                {
                    if (lCurrentStepKey == lStepInfoKey)
                    {
                        // Points at the last entry added so far, so a collapsed current step maps
                        // to the item that absorbed it; in the example above current step B gives
                        // pointer 0.
                        this.activePagePointer = this.lhsStringList.Count - 1;
                        // Setting the key to -1 stops further matching once the current step is
                        // found.
                        lCurrentStepKey = -1;
                    }
                }
            }
            DbgLogger.LogExit("ConstructLhs");
        }

        private void LoadSolutionRowChanges()
        {
            DbgLogger.LogEntry("LoadSolutionStepChanges");
            // Load the solution help file name. We could also use the solution context object but
            // that does not abstract the logic for us
            if (!solnInfoRow.IsNull(ConstantValues.HelpFileName))
            {
                string helpFileName = solnInfoRow[ConstantValues.HelpFileName] as string;
                // The help path is folder plus file name; when the row has no help file name,
                // helpFilePath keeps its previous value.
                helpFilePath = helpFileFolderPath + @"\" + helpFileName;
            }

            if (solutionStep != null)
            {
                if (!solnInfoRow.IsNull(ConstantValues.ResourceContext))
                {
                    string resContext = this.solnInfoRow[ConstantValues.ResourceContext] as string;
                    // The override resource is rebuilt only when the row's name differs from the
                    // one already loaded; a failure is logged and the previous override stays in
                    // use.
                    if (resContext != this.userSpecifiedResName)
                    {
                        try
                        {
                            Type solnType = solutionStep.GetType();
                            string resName = string.Format("{0}.{1}", solnType.Namespace, resContext);
                            this.solnStepOverrideResManager = new ResourceManager(resName, solnType.Assembly);
                            this.userSpecifiedResName = resContext;
                        }
                        catch (Exception ex)
                        {
                            DbgLogger.LogError("LoadSolutionStepChanges", ("Exception in loading specified resource : " + resContext) +
                                " , Reason " + ex.Message);
                        }
                    }
                }
            }
            DbgLogger.LogExit("LoadSolutionStepChanges");
        }

        private void PerformPageLoadOperations()
        {
            DbgLogger.LogEntry("PerformPageLoadOperations");

            // Solution-row changes are applied first so title and caption lookups below use the
            // current override resource.
            LoadSolutionRowChanges();

            Hashtable stepInfo = currentStep.GetStepInfo();
            long stepKey = currentStep.GetStepInfoKey();
            DataRow row = (DataRow)stepInfo[stepKey];
            // Default button mode used when the step row sets none.
            this.buttonLayout = 11121;

            if (!row.IsNull(ConstantValues.Mode))
            {
                int buttonMode = (int)row[ConstantValues.Mode];
                this.buttonLayout = buttonMode;
            }

            if (!row.IsNull(ConstantValues.Title))
            {
                string titleResName = row[ConstantValues.Title] as string;
                this.title = GetSolnStepResourceString(titleResName);
            }
            else
            {
                // Title and subtitle are reset to null when the row has none, so a previous page's
                // text does not carry over.
                this.title = null;
            }

            if (!row.IsNull(ConstantValues.SubTitle))
            {
                string subTitleResName = row[ConstantValues.SubTitle] as string;
                this.subTitle = GetSolnStepResourceString(subTitleResName);
            }
            else
            {
                this.subTitle = null;
            }

            // The Next caption defaults to this assembly's own string and is replaced only when
            // the step names its own resource.
            this.nextBtnText = global::FormContainer.Properties.Resources.Next;
            if (!row.IsNull(ConstantValues.NextBtnCaption))
            {
                string nextBtnTextResName = row[ConstantValues.NextBtnCaption] as string;
                this.nextBtnText = GetSolnStepResourceString(nextBtnTextResName);
            }

            if (!row.IsNull(ConstantValues.HelpID))
            {
                this.helpID = row[ConstantValues.HelpID] as string;
            }
            else
            {
                this.helpID = null;
            }

            //Construct the LHS List
            ConstructLhs(lhsList, stepKey);

            DbgLogger.LogExit("PerformPageLoadOperations");
        }

        private string GetSolnStepResourceString(string resourceName)
        {
            string resString = null;

            // Lookup order is override resource, then default resource, then empty string; a null
            // culture makes GetString use the current UI culture.
            if (this.solnStepOverrideResManager != null)
            {
                resString = this.solnStepOverrideResManager.GetString(resourceName, this.culture);
            }

            if ((resString == null) && (this.solnStepDefaultResManager != null))
            {
                resString = this.solnStepDefaultResManager.GetString(resourceName, this.culture);
            }

            if (resString == null)
            {
                DbgLogger.LogError("GetSolnStepResourceString ", "Could not find String Resource " + resourceName);
                // Callers always get a non-null string, so a missing resource shows as blank text
                // rather than failing.
                resString = "";
            }
            return resString;
        }

        public int HandleNext()
        {
            DbgLogger.LogEntry("HandleNext");

            // The page can veto navigation: only a 0 result disables the form and moves the engine
            // on.
            if (currentStep.GetPage().OnWizardNext() == 0)
            {
                //Disable Wizard form
                DisableWizardOnNavigation();

                //Inform engine of the action taken
                this.engineCallback.OnGUIStepDone(currentStep, (int)enumGUIEvent.Next, null);
            }
            DbgLogger.LogExit("HandleNext");
            return 0;
        }

        public int HandleBack()
        {
            DbgLogger.LogEntry("HandleBack");

            if (currentStep.GetPage().OnWizardBack() == 0)
            {
                //Disable Wizard form
                DisableWizardOnNavigation();

                //Inform engine of the action taken
                this.engineCallback.OnGUIStepDone(currentStep, (int)enumGUIEvent.Back, null);
            }
            DbgLogger.LogExit("HandleBack");
            return 0;
        }

        public int HandleCancel()
        {
            string methodName = "HandleCancel";
            DbgLogger.LogEntry(methodName);
            // The page's cancel result is not checked; cancel always reaches the engine.
            currentStep.GetPage().OnWizardCancel();

            DbgLogger.LogInfo(methodName, "Sending Cancel event to engine");

            // Dont disable the wizard. The soln may show more controls on the same wizard form
            // depending upon the soln logic.
            this.engineCallback.OnGUIStepDone(currentStep, (int)enumGUIEvent.Cancel, null);

            DbgLogger.LogError(methodName, "marking wizard as closed");
            // Closing is recorded after the engine call, so later ShowPage calls just report
            // completion and messages are dropped.
            this.isWizardClosed = true;

            DbgLogger.LogExit(methodName);
            return 0;
        }

        public int HandleFinish(bool treatFinishAsNext)
        {
            string methodName = "HandleFinish";
            DbgLogger.LogEntry(methodName);

            if (currentStep.GetPage().OnWizardFinish() == 0)
            {
                // Treating finish as next sends a Next event and keeps the wizard open for further
                // pages.
                if (treatFinishAsNext)
                {
                    DbgLogger.LogInfo(methodName, "Sending contiue event to engine");
                    this.engineCallback.OnGUIStepDone(currentStep, (int)enumGUIEvent.Next, null);
                }
                else
                {
                    DbgLogger.LogInfo(methodName, "Sending finish event to engine");
                    this.engineCallback.OnGUIStepDone(currentStep, (int)enumGUIEvent.Finish, null);

                    DbgLogger.LogError(methodName, "marking wizard as closed");
                    // Only a real finish marks the wizard closed.
                    this.isWizardClosed = true;
                }

                // Don't disable the wizard form. End application will take care of Hiding the wizard form
            }
            DbgLogger.LogExit("HandleFinish");
            return 0;
        }

        public int HandleHelp()
        {
            // Help requests are only logged; no help is shown from here.
            DbgLogger.LogEntry("HandleHelp");
            DbgLogger.LogExit("HandleHelp");
            return 0;
        }

        private void DisableWizardOnNavigation()
        {
            DbgLogger.LogEntry("DisableWizardOnNavigation");
            // Requires the form to be registered through SetFormWizard; this is reached only after
            // a page's OnWizardNext or OnWizardBack returned 0.
            wizardForm.DisableWizardOnNavigation();
            DbgLogger.LogExit("DisableWizardOnNavigation");
        }

        public int CancelEventHandler(object sender, CancelEventArgs eventArg)
        {
            string messageCaption = "";
            string messageText = "";
            // umiMessageBox is created in PerformWizardLoadOperation only when a solution plug-in
            // exists.
            umiMessageBox.GetUMIDetails("Warn_1000_CancelWarning", Messages.Warn_1000_CancelWarning, out messageCaption, out messageText);
            // Shows a yes/no warning with No as default and isCancelEvent set so the form's
            // handler can treat the answer as a cancel decision; the answer is not used here and
            // the method always returns 0.
            FireShowMessage(null, Messages.Warn_1000_CancelWarning, null, enumMSGFLAGS.MB_YESNO,
                enumMSGDEFAULTBTN.MB_DEFBUTTON2, enumMSGICON.MB_ICONWARNING, null, true);

            return 0;
        }

        public void NotifyButtonEvent(ButtonEvents buttonEvent, bool treatFinishAsNext)
        {
            DbgLogger.LogEntry("NotifyButtonEvent");

            // Button values other than the five handled here are ignored; treatFinishAsNext
            // matters only for Finish.
            if (buttonEvent == ButtonEvents.Next)
            {
                HandleNext();
            }
            else if (buttonEvent == ButtonEvents.Back)
            {
                HandleBack();
            }
            else if (buttonEvent == ButtonEvents.Cancel)
            {
                HandleCancel();
            }
            else if (buttonEvent == ButtonEvents.Finish)
            {
                HandleFinish(treatFinishAsNext);
            }
            else if (buttonEvent == ButtonEvents.Help)
            {
                HandleHelp();
            }

            DbgLogger.LogExit("NotifyButtonEvent");
        }

        private int FireChangeBtnEvent()
        {
            DbgLogger.LogEntry("FireChangeBtnEvent");
            if (this.changeBtnHandler != null)
            {
                // The event carries no data; the handler reads the new mode through
                // GetButtonModes.
                WizardEventArgs param = null;
                ISynchronizeInvoke invoke = this.changeBtnHandler.Target as ISynchronizeInvoke;
                if ((invoke != null) && invoke.InvokeRequired)
                {
                    invoke.Invoke(this.changeBtnHandler, new object[] { this, param });
                }
                else
                {
                    this.changeBtnHandler(this, param);
                }
            }
            DbgLogger.LogExit("FireChangeBtnEvent");
            return 0;
        }

        // We need to do the sync in different ways because show message can be called from 
        // GUI thread (wizard/page and other forms etc.), from engine callback and also from
        // progress dialog button control callback
        private enumMSGResults FireShowMessage(object wndParent, string strMessageText, string strCaption, enumMSGFLAGS msgBtn,
            enumMSGDEFAULTBTN msgDefault, enumMSGICON msgIcon, string strHelpLink, bool isCancelEvent)
        {
            string methodName = "FireShowMessage";
            DbgLogger.LogEntry(methodName);
            enumMSGResults result = enumMSGResults.MB_IDCANCEL;

            // Taking this lock so that we can serialize the show message calls from different modules. 
            // There can call to show dialog on the same thread which is taken care of below. But
            // callback into GUI container can occur on different thread context. This lock takes care of 
            // synchronizing cancch lift dispatched callback and the other show dialog calls.
            // One concern here is that the lock is taken for a longer time. Assuming that cancellation 
            // events on different threads will not arrive that quickly that this could be an issue
            LockWizardForm.WaitOne();
            try
            {
                // A closed wizard makes this return MB_IDCANCEL without showing anything, as does
                // having no ShowMsgEvent handler.
                if (this.isWizardClosed)
                {
                    DbgLogger.LogError(methodName, "show message aborted as wizard is already closed");
                }
                else if (showMsgHandler != null)
                {
                    MsgEventArgs args = new MsgEventArgs();
                    args.Message = strMessageText;
                    args.Caption = strCaption;
                    // Only a FormHandle parent is passed on; any other object becomes null.
                    args.ParentWnd = wndParent as FormHandle;
                    args.BtnInfo = msgBtn;
                    args.DefaultBtn = msgDefault;
                    args.Icon = msgIcon;
                    args.HelpLink = strHelpLink;
                    args.isCancelEvent = isCancelEvent;

                    ISynchronizeInvoke invoke = showMsgHandler.Target as ISynchronizeInvoke;
                    if ((invoke != null) && invoke.InvokeRequired)
                    {
                        // Invoke returns the handler's return value, the ButtonClickInfo holding
                        // the button the user pressed.
                        object resultObject = invoke.Invoke(showMsgHandler, new object[] { this, args });
                        ButtonClickInfo info = resultObject as ButtonClickInfo;
                        result = info.ButtonClicked;
                    }
                    else
                    {
                        ButtonClickInfo info = showMsgHandler(this, args);
                        result = info.ButtonClicked;
                    }
                }
            }
            catch (Exception ex)
            {
                DbgLogger.LogFatalError(methodName, ex.Message);
                // Failures in the handler, including a null ButtonClickInfo, are rethrown as
                // GUIStepException after the semaphore is released in finally.
                throw new GUIStepException("Exception in ShowMessage" + ex.Message, ex);
            }
            finally
            {
                LockWizardForm.Release();
            }
            DbgLogger.LogExit(methodName);
            return result;
        }

        public void SetFormWizard(FormWizard formWizard)
        {
            // Once set, ShowMessage routes through FireShowMessage and ShowPage raises events
            // instead of starting a new form thread.
            this.wizardForm = formWizard;
        }

        protected virtual void FireShowPageEvent(ShowPageEventArgs eventArg)
        {
            DbgLogger.LogEntry("FireShowPageEvent");

            // Copying the delegate to a local keeps a concurrent unsubscribe from changing it
            // between the null check and the call.
            ShowPageEventHandler eventHandler = this.showPageHandler;
            if (eventHandler != null)
            {
                // Add other objects needed for posting messages on the GUI thread
                foreach (ShowPageEventHandler handler in eventHandler.GetInvocationList())
                {
                    ISynchronizeInvoke invoke = handler.Target as ISynchronizeInvoke;
                    if ((invoke != null) && invoke.InvokeRequired)
                    {
                        invoke.Invoke(handler, new object[] { this, eventArg });
                    }
                    else
                    {
                        handler(this, eventArg);
                    }
                }
            }
            DbgLogger.LogExit("FireShowPageEvent");
        }

        #region WizardFormApi

        /// <summary>
        /// Read by the form thread to build its display; the values are those left by the last
        /// PerformWizardLoadOperation and PerformPageLoadOperations.
        /// </summary>
        public FormWizard GetFormWizard()
        {
            return this.wizardForm;
        }

        public IWizardStep GetCurrentStep()
        {
            return this.currentStep;
        }

        public int GetButtonModes()
        {
            return this.buttonLayout;
        }

        public string GetTitle()
        {
            return this.title;
        }

        public string GetSubTitle()
        {
            return this.subTitle;
        }

        public string GetWizardTitle()
        {
            return this.wizardTitle;
        }

        public WizardLayout GetWizardLayout()
        {
            return this.wizardLayout;
        }

        public ResourceManager GetResManagerForWizardConfiguration()
        {
            return wizardConfigResManager;
        }

        public ArrayList GetLhsEntries()
        {
            return this.lhsStringList;
        }

        public ArrayList GetLhsGuiStepEntries()
        {
            return this.lhsGuiStepList;
        }

        public int GetActivePagePointer()
        {
            return this.activePagePointer;
        }

        public string GetHelpFilePath()
        {
            return this.helpFilePath;
        }

        public string GetHelpId()
        {
            return this.helpID;
        }

        public string GetNextBtnText()
        {
            return this.nextBtnText;
        }

        public CultureInfo GetCulture()
        {
            return this.culture;
        }

        #endregion

        public event ChangeBtnEventHandler ChangeBtnEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.changeBtnHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.changeBtnHandler -= value;
            }
        }

        public event UpdateStatusEventHandler UpdateStatusEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.updateStatusHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.updateStatusHandler -= value;
            }
        }

        public event ShowMsgEventHandler ShowMsgEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.showMsgHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.showMsgHandler -= value;
            }
        }

        public event ClickBtnEventHandler ClickBtnEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.clickBtnHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.clickBtnHandler -= value;
            }
        }

        public event SetTitlesEventHandler SetTitlesEvent {
            [MethodImpl(MethodImplOptions.Synchronized)] add {
                this.setTitlesHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)] remove {
                this.setTitlesHandler -= value;
            }
        }

        /// <summary>
        /// The explicit interface members forward to the public virtual methods so overrides in
        /// derived classes also apply to calls made through the interface.
        /// </summary>
        int ICCGUIStepContainer.SetOwner(ICCEngineGUICallBack callBackObject)
        {
            return SetOwner(callBackObject);
        }

        int ICCGUIStepContainer.AddPage(IStep step)
        {
            return AddPage(step);
        }

        int ICCGUIStepContainer.ShowPage(IStep step, IList lhsList)
        {
            return ShowPage(step, lhsList);
        }

        int ICCGUIStepContainer.OnMasterStepsDone(IStep step)
        {
            return OnMasterStepsDone(step);
        }

        int ICCGUIStepContainer.Finish()
        {
            return Finish();
        }

        int ICCGUIStepContainer.SetContext(IContextInfo i_objCtxt)
        {
            return SetContext(i_objCtxt);
        }

        int ICCGUIStepContainer.UpdateStatus(string strStatus, object hIcon)
        {
            return UpdateStatus(strStatus, hIcon);
        }

        int ICCGUIStepContainer.UpdateStatus(string strStatus)
        {
            return UpdateStatus(strStatus);
        }

        int ICCGUIStepContainer.UpdateProgressStatus(string status)
        {
            return UpdateProgressStatus(status);
        }

        int ICCGUIStepContainer.UpdateButtons(int mode)
        {
            return UpdateButtons(mode);
        }
    }
}
