/*
 * Runs the main window of a storage latency monitor. A background poller feeds it
 * host-to-datastore connections with their latency and VM lists, the window shows them, and a tray
 * icon mirrors the worst status. A VMPoller calls back on its own thread into OnDataReady,
 * OnPollError and OnPromt, which move the work onto the UI thread through the Dispatcher.
 * OnDataReady builds HTDConnectionItem rows and keeps them in prevHtdItems and prevData, so
 * expander state, re-sorting, settings redraws and the tray status all work between polls. The
 * settings tab edits the stored Settings, can test a connection on its own thread, and restarts,
 * stops or refreshes polling when saved. The header's close button only hides the window to the
 * tray, while WndProc records the reason for a real close so OnClosing can choose between stopping
 * the poller and the shutdown path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using SRTM.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Icon = System.Drawing.Icon;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using CloseReason = System.Windows.Forms.CloseReason;

namespace SRTM
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Source name passed with every log entry written from this window.
    /// </summary>
    private const string _logContext = "MainWindow";

    /// <summary>
    /// Created in Window_Loaded by InitTrayIcon; ProcessAppState and UpdateGlobalStatus write to
    /// it, so neither may run before that.
    /// </summary>
    private NotifyIcon _trayIcon;
    /// <summary>
    /// True from a left press on the title that captured the mouse until the next mouse up; the
    /// move handler ignores movement otherwise.
    /// </summary>
    private bool _movingWindow;
    /// <summary>
    /// Set only by the outcome of a test connection and cleared by any edit of a watched text box;
    /// decides what the settings tab shows when it is opened.
    /// </summary>
    private bool _connectionValid;
    /// <summary>
    /// Cursor position relative to the window's top-left corner at the start of a drag, subtracted
    /// while moving so the grabbed point stays under the cursor.
    /// </summary>
    private Point _movingOffset;
    /// <summary>
    /// Written by WndProc from window messages and read in OnClosing; keeps its default of None
    /// until one of those messages arrives.
    /// </summary>
    private CloseReason _closeReason;
    /// <summary>
    /// Non-null only while a test connection runs; its presence turns the test button into a cancel
    /// button.
    /// </summary>
    private Thread m_connThread;

    /// <summary>
    /// Created on the first start and reused afterwards; later starts only stop it and give it a
    /// new data provider.
    /// </summary>
    private VMPoller _poller;
    /// <summary>
    /// Rows built by the last successful poll, used to carry expander state into the next poll, to
    /// re-sort without polling and to compute the global status; null before the first data, after
    /// a server-level error and whenever the app leaves the normal state.
    /// </summary>
    private List<HTDConnectionItem> prevHtdItems;
    /// <summary>
    /// Last data received, kept so a settings save that leaves credentials unchanged can redraw
    /// with new thresholds and limits without waiting for the next poll.
    /// </summary>
    private VMData prevData;

    public MainWindow()
    {
      // A failed InitializeComponent is reported in a dialog and construction goes on, so later
      // code may meet controls that were never created.
      try
      {
        InitializeComponent();
      }
      catch (Exception ex)
      {
        ExceptionWindow.ShowExceptionDialog(ex);
      }

      // Restores the position saved by OnClosed, otherwise opens at a fixed 200,200.
      if (Settings.RestoreWindowLoc)
      {
        Left = Settings.WindowX;
        Top = Settings.WindowY;
      }
      else
      {
        Left = 200.0;
        Top = 200.0;
      }
    }

    private void InitTrayIcon()
    {
      // The tray icon, its menu and its balloon use Windows Forms types, since WPF has no
      // notification area icon of its own.
      _trayIcon = new NotifyIcon();
      Assembly executingAssembly = GetType().Assembly;
      // The resource is looked up by this type's namespace followed by the icon file name; the
      // stream is closed after the Icon has been constructed from it.
      String resourceName = GetType().Namespace + ".orion_generic_icon_orange.ico";
      using (Stream resourceStream = executingAssembly.GetManifestResourceStream(resourceName))
      {
        _trayIcon.Icon = new Icon(resourceStream);
      }
      _trayIcon.DoubleClick += TrayIcon_DoubleClick;
      _trayIcon.Visible = true;
      // Clicking the balloon shown on hide turns those balloons off.
      _trayIcon.BalloonTipClicked += _trayIcon_BalloonTipClicked;
      // The tooltip starts as the window title and is replaced with a violation count after each
      // successful poll.
      _trayIcon.Text = Title;
      //
      // Create tray context menu
      //
      var contextMenu = new System.Windows.Forms.ContextMenuStrip();
      // The numbered markers give each entry's position; the Autostart and Always on Top items
      // start checked from the stored settings and flip their own check when clicked.
      contextMenu.Items.AddRange(
          new System.Windows.Forms.ToolStripItem[]
          {
            /*0*/ new System.Windows.Forms.ToolStripMenuItem("Show Storage Response Time Monitor for Windows", null, OnShowMIClick),
            /*1*/ new System.Windows.Forms.ToolStripSeparator(),
            /*2*/ new System.Windows.Forms.ToolStripMenuItem("Autostart with windows", null, OnAutostartMIClick) { Checked = Settings.Autostart },
            /*3*/ new System.Windows.Forms.ToolStripMenuItem("Always on Top", null, OnAlwaysOnTopMIClick) { Checked = Settings.TopMost },
            /*4*/ new System.Windows.Forms.ToolStripSeparator(),
            /*5*/ new System.Windows.Forms.ToolStripMenuItem("About Storage Response Time Monitor for Windows...", null, OnAboutMIClick),
            /*6*/ new System.Windows.Forms.ToolStripSeparator(),
            /*7*/ new System.Windows.Forms.ToolStripMenuItem("Exit", null, OnExitMIClick)
          });
      _trayIcon.ContextMenuStrip = contextMenu;
    }

    void _trayIcon_BalloonTipClicked(object sender, EventArgs e)
    {
      // Changed in memory only; the settings check box is cleared too, so the next save of the
      // settings tab keeps the choice.
      Settings.ShowTrayNotifications = false;
      cboShowTrayNotifications.IsChecked = false;
    }

    private void OnShowMIClick(object sender, EventArgs e)
    {
      // A window hidden to the tray is made visible before activation; Show, the Normal state and
      // BringIntoView then also restore a minimized window.
      if (!ShowInTaskbar)
      {
        this.Visibility = Visibility.Visible;
      }
      Activate();
      Show();
      WindowState = System.Windows.WindowState.Normal;
      this.BringIntoView();
    }

    private void OnAutostartMIClick(object sender, EventArgs e)
    {
      // Flips the stored flag and saves at once, without going through the settings tab.
      Settings.Autostart = !Settings.Autostart;
      // update the check on the context menu
      (sender as System.Windows.Forms.ToolStripMenuItem).Checked = Settings.Autostart;
      Settings.SaveSettings();
    }

    private void OnAlwaysOnTopMIClick(object sender, EventArgs e)
    {
      // Applies the new value to this window immediately, then persists it.
      Settings.TopMost = !Settings.TopMost;
      //update the check on the context menu
      Topmost = Settings.TopMost;
      (sender as System.Windows.Forms.ToolStripMenuItem).Checked = Settings.TopMost;
      Settings.SaveSettings();
    }

    private void OnAboutMIClick(object sender, EventArgs e)
    {
      // Only one About window is shown: an open one is brought forward, otherwise a new modal one
      // owned by this window is opened.
      AboutWindow _aboutWindow = null;
      // find if the window is opened
      if (Application.Current.Windows != null)
      {
        foreach (Window wnd in Application.Current.Windows)
        {
          _aboutWindow = wnd as AboutWindow;
          if (_aboutWindow != null)
          {
            break;
          }
        }
      }

      if (_aboutWindow == null)
      {
        _aboutWindow = new AboutWindow();
        _aboutWindow.Owner = this;
        try
        {
          // ShowDialog blocks here until the About window closes; any exception from it is
          // swallowed.
          _aboutWindow.ShowDialog();
        }
        catch
        {
          // propably the window is already opened - don't care
        }
      }
      else
      {
        _aboutWindow.Activate();
        _aboutWindow.BringIntoView();
      }

    }

    /// <summary>
    /// Goes through OnClosing, where the recorded close reason decides whether polling is stopped.
    /// </summary>
    private void OnExitMIClick(object sender, EventArgs e) { Close(); }

    private void TrayIcon_DoubleClick(object sender, EventArgs e)
    {
      // on double click restore the window
      this.Visibility = Visibility.Visible;
      // Also puts the window back on the taskbar, unlike the Show menu item, which leaves
      // ShowInTaskbar as it is.
      WindowState = System.Windows.WindowState.Normal;
      ShowInTaskbar = true;
      Activate();
    }

    private void StartPollingInternal()
    {
      // Shows the loading panel until the first data arrives; ProcessAppState also drops the
      // cached rows.
      Logging.Instance.Info(_logContext, String.Format("Polling started"));
      ProcessAppState(AppState.Loading);
      StartPolling();
      UpdateGlobalStatus();
    }

    private void StopPollingInternal()
    {
      Logging.Instance.Info(_logContext, String.Format("Polling stopped"));
      // Going back to the initial state shows the no-data panel and drops the cached rows before
      // the poller is stopped.
      ProcessAppState(AppState.Initial);
      StopPolling();
    }

    private void StartPolling()
    {
      // An existing poller is stopped before it is reconfigured, so the same object is not started
      // again while running; its callbacks stay those given at construction.
      if (_poller != null)
      {
        _poller.Stop(true);
      }
      else
      {
        _poller = new VMPoller(OnDataReady, OnPollError, OnPromt);
      }
      // A fresh data provider takes the current server and credentials from Settings on every
      // start.
      _poller.DataProvider = new VMDataProvider();
      _poller.DataProvider.Connection = new ConnectionInfo()
      {
        IP = Settings.Server,
        UserName = Settings.Username,
        Password = Settings.Password
      };
      // Proxy credentials are attached only when both user name and password are stored, for
      // example after OnPromt has saved them.
      if (!String.IsNullOrEmpty(Settings.ProxyPassword) && !String.IsNullOrEmpty(Settings.ProxyUsername))
      {
        _poller.DataProvider.Connection.ProxyCredentials = new PromptCredentialsResult()
        {
          UserName = Settings.ProxyUsername,
          Password = Settings.ProxyPassword
        };
      }
      _poller.Start();
    }

    private void StopPolling()
    {
      if (_poller != null)
      {
        _poller.Stop(true);
      }
    }

    /// <summary>
    /// Maps a latency to the status text used by rows and by UpdateGlobalStatus. Both thresholds
    /// must parse to positive numbers, otherwise every row gets an empty status. With warning 20
    /// and error 50: 60 gives CRITICAL, 30 gives WARNING, 5 gives GOOD, and -1, used for a missing
    /// metric, gives an empty string.
    /// </summary>
    private String GetStatus(long value)
    {
      String status = String.Empty;
      long errorThreshold = 0;
      long warningThreshold = 0;

      Int64.TryParse(Settings.ErrorThreshold, out errorThreshold);
      Int64.TryParse(Settings.WarningThreshold, out warningThreshold);

      if (errorThreshold > 0 && warningThreshold > 0)
      {
        if (value >= errorThreshold) status = "CRITICAL";
        else if (value >= warningThreshold) status = "WARNING";
        else if (value >= 0) status = "GOOD";
      }
      return status;
    }

    private String CreateHTDDescription(HostToDatastore htd)
    {
      System.Text.StringBuilder sb = new StringBuilder();
      // Tabs line up the labels in the tooltip; every value line ends with CRLF except the last,
      // so the tooltip has no trailing empty line.
      sb.Append("        Connection information\r\n");
      sb.AppendFormat("  Host version\t\t{0}  \r\n", htd.Host.Version);
      // The datastore version line appears only when the provider supplied a version.
      if (!String.IsNullOrEmpty(htd.Datastore.Version))
        sb.AppendFormat("  Datastore version\t{0}  \r\n", htd.Datastore.Version);
      sb.AppendFormat("  Total VMs\t\t{0}  \r\n", htd.VMs.Count());
      sb.AppendFormat("  Running VMs\t\t{0}  ", htd.VMPerfInfos.Count);
      // Total IOPS adds up the figures of the running VMs listed for this connection.
      long? totalIOPS = htd.VMPerfInfos.Sum(i => i.IOPS);
      if (totalIOPS != null)
        sb.AppendFormat("\r\n  Performance\t\t{0} IOPS  ", totalIOPS.Value);
      return sb.ToString();
    }

    private String CreateVMDescription(VMPerfInfo vm)
    {
      System.Text.StringBuilder sb = new StringBuilder();
      // Tooltip for a VM row, in the same layout as the connection tooltip.
      sb.Append("        Virtual machine information\r\n");
      sb.AppendFormat("  VM name\t\t{0}  \r\n", vm.Name);
      sb.AppendFormat("  Connection state\t{0}  \r\n", vm.ConnectionState);
      sb.AppendFormat("  Power state\t\t{0}  \r\n", vm.PowerState);
      sb.AppendFormat("  Performance\t\t{0} IOPS", vm.IOPS);
      return sb.ToString();
    }

    private String CreateServerDescription(ServerInfo info)
    {
      System.Text.StringBuilder sb = new StringBuilder();
      sb.Append("        Server information\r\n");
      sb.AppendFormat("  Agent type\t{0}  \r\n", info.Type);
      // The host count is left out for the HostAgent type and listed for every other agent type.
      if (info.Type != "HostAgent")
      {
        sb.AppendFormat("  Hosts\t\t{0}  \r\n", info.HostsCount);
      }
      sb.AppendFormat("  Datastores\t{0}  \r\n", info.DatastoresCount);
      sb.AppendFormat("  VMs\t\t{0} \r\n", info.VMsCount);
      sb.AppendFormat("  Connections\t{0}  ", info.HTDCount);
      return sb.ToString();
    }

    private String GetErrorString(HostToDatastore htd)
    {
      String str = null;
      // Returns null when the metric exists, so the row then shows no error text.
      if (!htd.PerfInfo.Initialized)
      {
        str = "Datastore latency for this connection is not available because\r\nthere is no corresponding performance metric.";
      }
      return str;
    }

    /// <summary>
    /// Exactly one of the four panels is visible for each of the four states.
    /// </summary>
    private void ProcessAppState(AppState state)
    {
      grdNoData.Visibility = state == AppState.Initial ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
      grdLoading.Visibility = state == AppState.Loading ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
      grdError.Visibility = state == AppState.Error ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
      spData.Visibility = state == AppState.Normal ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
      // Leaving the normal state drops the cached rows and data and resets the tray tooltip, so
      // the status icon falls back to Unknown or Critical and expander states are not carried
      // over.
      if (state != AppState.Normal)
      {
        _trayIcon.Text = Title;
        prevHtdItems = null;
        prevData = null;
      }
      UpdateGlobalStatus();
    }

    /// <summary>
    /// Sort key chosen from the expander menu: 1 is latency descending, 2 is host then datastore
    /// name, 3 is datastore name; starts at 1.
    /// </summary>
    private int sortBy = 1;

    private void SortItems(List<HTDConnectionItem> items)
    {
      // Any value other than 1 to 3 leaves the list in the order it was built.
      switch (sortBy)
      {
        // The operands are swapped so the slowest connections come first; rows without a metric
        // have latency -1 and land after every non-negative value.
        case 1: items.Sort((obj1, obj2) => obj2.Latency.CompareTo(obj1.Latency)); break;
        case 2:
          items.Sort((obj1, obj2) =>
          {
            int s = obj1.HostName.CompareTo(obj2.HostName);
            // Ties on host name fall back to datastore name, so the rows of one host stay together
            // in datastore order.
            if (s == 0) s = obj1.DatastoreName.CompareTo(obj2.DatastoreName);
            return s;
          });
          break;
        case 3: items.Sort((obj1, obj2) => obj1.DatastoreName.CompareTo(obj2.DatastoreName)); break;
        // no default
      }
    }

    #region Data-related stuff

    /// <summary>
    /// Called on the poller thread, and also directly from btnOk_Click to redraw cached data;
    /// Dispatcher.Invoke runs the body on the UI thread and blocks the caller until it finishes.
    /// </summary>
    private void OnDataReady(VMData data)
    {
      this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
      {
        // Switching to normal first hides the loading and error panels before the new content is
        // filled in.
        ProcessAppState(AppState.Normal);
        txtServerDescription.Text = data.ServerInfo.Description;
        txtServerDescription.ToolTip = CreateServerDescription(data.ServerInfo);
        // A server-level error replaces the connection list, so the old list no longer drives the
        // status icon.
        if (!String.IsNullOrEmpty(data.Error))
        {
          // prevData is still kept, so a later settings save redraws this same error.
          txtServerNoPerfData.Text = data.Error;
          prevData = data;
          prevHtdItems = null;
          UpdateGlobalStatus();
          return;
        }
        // One row per host-to-datastore connection, each carrying its VM list.
        List<HTDConnectionItem> items = new List<HTDConnectionItem>();
        foreach (HostToDatastore d in data.HTDConnections)
        {
          //
          //  VM list corresponding to htd
          //
          IEnumerable<VMItem> vmitems = d.VMPerfInfos.Select(i => new VMItem()
          {
            Title = i.Name,
            Value = String.Format("{0} IOPS", i.IOPS),
            Description = CreateVMDescription(i)
          });
          int maxVmsPerCv = 0;
          // A ShowTopVMs that is empty, zero or not a number leaves the limit at 0 and shows all
          // VMs; 5 keeps the first five in the provider's order.
          Int32.TryParse(Settings.ShowTopVMs, out maxVmsPerCv);
          // Device and kernel latency are shown only for non-NFS connections; the comparison
          // ignores case, so "nfs" counts too.
          bool latencyDetailsSupported = (string.Compare(d.Type, "NFS", true) != 0);

          // The VM query is lazy, so the limit is applied before any VMItem is built by ToList and
          // Count below.
          if (maxVmsPerCv > 0) vmitems = vmitems.Take(maxVmsPerCv);
          //
          // Create the htd connection item
          //
          long latency = d.PerfInfo.Initialized ? d.PerfInfo.Latency : -1;
          // Latency -1 marks a missing metric, so such a row sorts last, gets an empty status and
          // stays below any threshold. The ID joins host and datastore names without a separator
          // and is the key that carries expander state between polls; HasItems is true when at
          // least one VM is left after the limit.
          items.Add(new HTDConnectionItem()
          {
            ID = string.Concat(d.Host.Name, d.Datastore.Name),
            HostName = d.Host.Name,
            DatastoreName = d.Datastore.Name,
            Type = d.Type,
            Latency = latency,
            LatencyString = d.PerfInfo.Initialized ? string.Format("{0} ms", d.PerfInfo.Latency) : "n/a",
            DeviceLatency = latencyDetailsSupported ? string.Format("{0} ms", d.PerfInfo.DeviceLatency) : "unknown",
            KernelLatency = latencyDetailsSupported ? string.Format("{0} ms", d.PerfInfo.KernelLatency) : "unknown",
            Items = vmitems.ToList(),
            HasItems = vmitems.Count() > 0,
            Status = GetStatus(latency),
            Description = CreateHTDDescription(d),
            ErrorString = GetErrorString(d)
          });
        }

        //
        // Check if expanders were expanded
        //
        if (prevHtdItems != null)
          foreach (var item in items)
          {
            // Finds the previous row with the same ID; the first match wins if two connections
            // produce the same ID.
            var src = from i in prevHtdItems where i.ID == item.ID select i;
            var res = from i in src select i;
            var t = res.FirstOrDefault();
            if (t != null)
              item.IsItemExpanded = t.IsItemExpanded;
          }

        int itemsWithLatencyIssues = 0;
        int siConverted = 0;
        // A ShowTop that is empty, zero or not a number shows all rows; otherwise only the first N
        // rows after sorting are bound.
        Int32.TryParse(Settings.ShowTop, out siConverted);
        SortItems(items);
        if ((siConverted > 0) && (items.Count > siConverted))
        {
          // The virtualization settings keep whatever values they had when the list is cut to
          // ShowTop.
          htdContainer.ItemsSource = items.Take(siConverted);
        }
        else
        {
          // Virtualization and item-based scrolling are switched on only above 100 rows; smaller
          // lists scroll by pixel.
          System.Windows.Controls.VirtualizingStackPanel.SetIsVirtualizing(this.htdContainer, (items.Count > 100) ? true : false);
          System.Windows.Controls.ScrollViewer.SetCanContentScroll(this.htdContainer, (items.Count > 100) ? true : false);
          htdContainer.ItemsSource = items;
        }

        if (items.Count > 0)
        {
          // The offender badge is shown only when a warning threshold is set; it counts every row,
          // including rows cut off by ShowTop.
          if (!String.IsNullOrEmpty(Settings.WarningThreshold))
          {
            int warningThreshold = 0;
            // With a threshold of 20 and latencies 35, 20, 10 and -1, the count is 2 and the badge
            // turns to Warning; a count of 0 shows Good.
            if (Int32.TryParse(Settings.WarningThreshold, out warningThreshold))
              itemsWithLatencyIssues = items.Where(item => item.Latency >= warningThreshold).Select(item => item.ID).Count();
            txtOffenders.Text = itemsWithLatencyIssues.ToString();
            brdOffenders.Visibility = System.Windows.Visibility.Visible;
            HelperProperties.SetStatus(brdOffenders, itemsWithLatencyIssues > 0 ? Status.Warning : Status.Good);
          }
          else
          {
            brdOffenders.Visibility = System.Windows.Visibility.Collapsed;
          }
        }

        htdContainer.Visibility = items.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        // With no rows, the badge and the list are hidden and the no-data text is shown instead.
        brdOffenders.Visibility = items.Count > 0 ? brdOffenders.Visibility : System.Windows.Visibility.Collapsed;
        txtServerNoPerfData.Visibility = items.Count > 0 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        // Set through SetNotifyIconText, which allows up to 127 characters, rather than through
        // the Text property.
        SetNotifyIconText(_trayIcon, "ValteMex Storage Response Time Monitor – Total threshold violations = " + itemsWithLatencyIssues);
        // Stored after binding, so UpdateGlobalStatus reads the rows just shown.
        prevHtdItems = items;
        prevData = data;
        UpdateGlobalStatus();
      }));
    }

    /// <summary>
    /// Sets the tray tooltip by writing NotifyIcon's private text field through reflection instead
    /// of the public Text property, accepting up to 127 characters as checked here. If the private
    /// added flag says the icon is already in the notification area, the private UpdateIcon method
    /// is called so the new text shows at once. Depends on private member names of the Windows
    /// Forms implementation.
    /// </summary>
    public static void SetNotifyIconText(NotifyIcon ni, String text)
    {
      if (text.Length >= 128)
        throw new ArgumentOutOfRangeException("Text limited to 127 characters");

      Type t = typeof(NotifyIcon);
      BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
      t.GetField("text", hidden).SetValue(ni, text);
      if ((bool)t.GetField("added", hidden).GetValue(ni))
        t.GetMethod("UpdateIcon", hidden).Invoke(ni, new object[] { true });
    }

    /// <summary>
    /// Loads each status icon once and caches it in _icons under the enum's name; Unknown and any
    /// unlisted value share the gray icon.
    /// </summary>
    private Icon GetStatusIcon(Status status)
    {
      string statusStr = status.ToString();
      if (!_icons.Keys.Contains(statusStr))
      {
        switch (status)
        {
          case Status.Critical:
            _icons.Add(statusStr, new Icon(Application.GetResourceStream(new Uri("/SRTM;component/Images/sw-status-icon-red.ico", UriKind.Relative)).Stream));
            break;
          case Status.Warning:
            _icons.Add(statusStr, new Icon(Application.GetResourceStream(new Uri("/SRTM;component/Images/sw-status-icon-yellow.ico", UriKind.Relative)).Stream));
            break;
          case Status.Good:
            _icons.Add(statusStr, new Icon(Application.GetResourceStream(new Uri("/SRTM;component/Images/sw-status-icon-green.ico", UriKind.Relative)).Stream));
            break;
          case Status.Unknown:
          default:
            _icons.Add(statusStr, new Icon(Application.GetResourceStream(new Uri("/SRTM;component/Images/sw-status-icon-gray.ico", UriKind.Relative)).Stream));
            break;
        }
      }

      return _icons[statusStr];
    }

    /// <summary>
    /// Same caching as GetStatusIcon, for the 32x32 images shown in the window.
    /// </summary>
    private BitmapImage GetStatusImage(Status status)
    {
      string statusStr = status.ToString();
      if (!_bitmaps.Keys.Contains(statusStr))
      {
        switch (status)
        {
          case Status.Critical:
            _bitmaps.Add(statusStr, new BitmapImage(new Uri("/SRTM;component/Images/red-32x32.png", UriKind.Relative)));
            break;
          case Status.Warning:
            _bitmaps.Add(statusStr, new BitmapImage(new Uri("/SRTM;component/Images/yellow-32x32.png", UriKind.Relative)));
            break;
          case Status.Good:
            _bitmaps.Add(statusStr, new BitmapImage(new Uri("/SRTM;component/Images/green-32x32.png", UriKind.Relative)));
            break;
          case Status.Unknown:
          default:
            _bitmaps.Add(statusStr, new BitmapImage(new Uri("/SRTM;component/Images/gray-32x32.png", UriKind.Relative)));
            break;
        }
      }

      return _bitmaps[statusStr];
    }

    /// <summary>
    /// Both caches are created in OnInitialized, so they exist before Window_Loaded first updates
    /// the status.
    /// </summary>
    private Dictionary<string, Icon> _icons;
    private Dictionary<string, BitmapImage> _bitmaps;

    /// <summary>
    /// Derives one status for the tray icon and the status image: a visible error panel means
    /// Critical, otherwise the worst row status wins, and with no cached rows the status stays
    /// Unknown.
    /// </summary>
    private void UpdateGlobalStatus()
    {
      Status status = Status.Unknown;
      // The error panel's own visibility, not IsVisible, which is false while the window is hidden
      // in the tray.
      if (grdError.Visibility == Visibility.Visible)
      {
        status = Status.Critical;
      }
      else if (prevHtdItems != null)
      {
        //
        // this will check if there are any items with items in warning or critical state
        // in this order of priority
        // if there is an item in critical state we do not need go further, so the cycle stops.
        //
        foreach (var htd in prevHtdItems)
        {
          // The first CRITICAL row ends the loop, since nothing ranks higher.
          if (htd.Status == "CRITICAL")
          {
            status = Status.Critical;
            break;
          }

          else if (htd.Status == "WARNING")
          {
            // A Warning stays Warning for the rest of the loop unless a CRITICAL row follows.
            status = Status.Warning;
          }

          else if (htd.Status == "GOOD")
          {
            // GOOD only raises Unknown to Good and never lowers Warning: GOOD, WARNING, GOOD ends
            // as Warning. Rows with an empty status change nothing, so if every row is empty the
            // status stays Unknown.
            status = status == Status.Warning ? status : Status.Good;
          }
        }
      }
      // The image tooltip shows the enum name, such as Warning.
      _trayIcon.Icon = GetStatusIcon(status);
      statusImage.Source = GetStatusImage(status);
      statusImage.ToolTip = status.ToString();
    }
    #endregion

    #region Pollers thread delegates

    /// <summary>
    /// Runs on the poller thread; the error panel and its message are set on the UI thread, and
    /// ProcessAppState then shows Critical through UpdateGlobalStatus.
    /// </summary>
    private void OnPollError(Exception ex)
    {
      this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
      {
        ProcessAppState(AppState.Error);
        txtErrorMessage.Text = ex.Message;
      }));
    }

    /// <summary>
    /// Lock object that lets only one thread at a time wait on a credentials dialog.
    /// </summary>
    private Object _proxyDlgSyncObj = new object();
    /// <summary>
    /// Asks the user for proxy credentials for the given host on the UI thread and returns them, or
    /// null when the prompt gives none. Called from the poller and from the test-connection thread.
    /// </summary>
    private PromptCredentialsResult OnPromt(String data)
    {
      // it may be possible that one dialog is opened, while another call
      // is made on the background thread. It may be possible that the 
      // previos response with stored credentials would fail so we will
      // prompt again. The problem is that the Dispatcher may give user
      // another dialog to enter the proxy credentials although they have
      // been entered. We need to make sure that this does not happen
      object res = null;
      // Dispatcher.Invoke blocks while the dialog is open, so a second caller waits here until the
      // first answer has been stored in Settings.
      lock (_proxyDlgSyncObj)
      {
        res = Dispatcher.Invoke(DispatcherPriority.Normal
          , new ProxyCredsPromt((host) =>
          {
            PromptCredentialsResult s;
            // Windows versions before major version 6 get only a short caption, the others a
            // sentence naming the host.
            string message = Environment.OSVersion.Version.Major < 6 ?
              "Squid proxy-caching web server" :
              String.Format("The server {0} at Squid proxy-caching web service requires a username and password.", host);

            // create the windows interop wrapper for the dialog
            System.IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // The dialog is parented to this window's handle, so it appears in front of it.
            s = CredentialUI.Prompt(null, message, host, hwnd);
            if (s != null)
            {
              // memorize the credentials for the entire runtime session
              Settings.ProxyUsername = s.UserName;
              // Stored in memory only; they are written to disk when something else calls
              // SaveSettings.
              Settings.ProxyPassword = s.Password;
            }
            return s;
          }
        ), data);
      }
      return res as PromptCredentialsResult;
    }

    #endregion

    #region Events and UI things

    /// <summary>
    /// Hides the window instead of closing it. The balloon is requested for 5000 milliseconds, and
    /// clicking it calls _trayIcon_BalloonTipClicked, which turns these balloons off.
    /// </summary>
    private void MainWindowControls_CloseClicked(object sender, RoutedEventArgs e)
    {
      // on close clicked -> window should not be closed only hidden due to the polling
      Hide();
      // and shown that we still polling
      if (Settings.ShowTrayNotifications)
        _trayIcon.ShowBalloonTip(5000, "Storage Response Time Monitor is still running!", "Storage Response Time Monitor will run in system tray so polling will continue.\r\n\r\nClick anywhere inside of this notification to prevent it displaying in the future.", System.Windows.Forms.ToolTipIcon.Info);
    }

    private void MainWindowControls_HelpClicked(object sender, RoutedEventArgs e)
    {
      App.LaunchHelp();
    }

    private void MainWindowControls_MinimizeClicked(object sender, RoutedEventArgs e)
    {
      // Minimizing keeps the taskbar button, unlike the close button, which hides the window.
      WindowState = System.Windows.WindowState.Minimized;
    }

    private void windowHeader_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Only the left button starts a drag, and only if the title text block captures the mouse,
      // so moves outside the header still arrive here.
      if (e.ChangedButton != MouseButton.Left)
        return;

      // begin dragging
      if (tbWindowTitle.CaptureMouse())
      {
        _movingWindow = true;
        _movingOffset = e.GetPosition(this);
      }
    }

    private void windowHeader_MouseMove(object sender, MouseEventArgs e)
    {
      if (!_movingWindow)
        return;

      // move window and snap to edges
      Point newPos = this.GetMousePosition();
      // With an offset of (15,8) and the cursor at (400,300), the target top-left is (385,292)
      // before snapping.
      newPos.X -= _movingOffset.X;
      newPos.Y -= _movingOffset.Y;

      // SnapToScreenEdge gets 20 as its snap distance and may move the target onto a nearby screen
      // edge; Left and Top are written only when the result differs, so an unchanged position sets
      // nothing.
      Point snappedPos = this.SnapToScreenEdge(20, newPos);
      if (snappedPos.X != this.Left || snappedPos.Y != this.Top)
      {
        this.Left = snappedPos.X;
        this.Top = snappedPos.Y;
      }
    }

    private void windowHeader_MouseUp(object sender, MouseButtonEventArgs e)
    {
      // Any button release ends the drag and frees the capture.
      _movingWindow = false;
      tbWindowTitle.ReleaseMouseCapture();
    }

    /// <summary>
    /// Builds a tab header with the text and an optional "new" image placed as the text relation
    /// asks. The text is also stored in the panel's Tag, so tcTabs_SelectionChanged can read it
    /// back. With a null image the empty image element still gets the overlay layout.
    /// </summary>
    private UIElement GetTabItemHeader(string text, bool showNewImage, BitmapImage newImage, WebBug.TextRelation textRelation)
    {
      StackPanel stackPanel = new StackPanel();
      Image img = new Image();
      TextBlock textBlock = new TextBlock();

      stackPanel.Tag = text;
      textBlock.Text = text;

      stackPanel.Margin = new Thickness(-2);
      stackPanel.Orientation = Orientation.Vertical;
      textBlock.VerticalAlignment = VerticalAlignment.Center;
      textBlock.HorizontalAlignment = HorizontalAlignment.Center;

      img.Stretch = System.Windows.Media.Stretch.None;
      img.SnapsToDevicePixels = true;
      img.Source = newImage;
      // Hidden rather than collapsed, so the header keeps the same size whether or not the badge
      // shows.
      img.Visibility = showNewImage ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

      if (newImage != null)
      {
        if (textRelation == WebBug.TextRelation.ImageRightOfText)
        {
          stackPanel.Orientation = Orientation.Horizontal;
          textBlock.Margin = new Thickness(20, 0, 0, 0);
          img.Margin = new Thickness(-2, 0, 0, 5);
          img.VerticalAlignment = VerticalAlignment.Bottom;
          img.HorizontalAlignment = HorizontalAlignment.Right;
          stackPanel.Children.Add(textBlock);
          stackPanel.Children.Add(img);
        }
        else if (textRelation == WebBug.TextRelation.ImageLeftOfText)
        {
          stackPanel.Orientation = Orientation.Horizontal;
          stackPanel.Children.Add(img);
          stackPanel.Children.Add(textBlock);
        }
        //
        //  image above the text
        //
        else if (textRelation == WebBug.TextRelation.ImageAboveText)
        {
          stackPanel.Orientation = Orientation.Vertical;
          stackPanel.Children.Add(img);
          stackPanel.Children.Add(textBlock);
        }
        //
        //  image below the text
        //
        else if (textRelation == WebBug.TextRelation.ImageBelowText)
        {
          stackPanel.Orientation = Orientation.Vertical;
          stackPanel.Children.Add(textBlock);
          stackPanel.Children.Add(img);
        }
        //
        //  image below the text, overlay
        //
        else
        {
          // Overlay and any other relation get the same layout as image-right-of-text.
          stackPanel.Orientation = Orientation.Horizontal;
          textBlock.Margin = new Thickness(20, 0, 0, 0);
          img.Margin = new Thickness(-2, 0, 0, 5);
          img.VerticalAlignment = VerticalAlignment.Bottom;
          img.HorizontalAlignment = HorizontalAlignment.Right;
          stackPanel.Children.Add(textBlock);
          stackPanel.Children.Add(img);
        }
      }
      else
      {
        stackPanel.Orientation = Orientation.Horizontal;
        textBlock.Margin = new Thickness(20, 0, 0, 0);
        img.Margin = new Thickness(-23, 0, 0, 8);
        img.VerticalAlignment = VerticalAlignment.Bottom;
        img.HorizontalAlignment = HorizontalAlignment.Right;
        stackPanel.Children.Add(textBlock);
        stackPanel.Children.Add(img);
      }

      return stackPanel;
    }

    /// <summary>
    /// Link opened by the rate action; Window_Loaded replaces it with the rate action's URL when
    /// WebBug has a manifest.
    /// </summary>
    string swlogoLink = "http://www.vendor.example";
    /// <summary>
    /// Runs before Loaded: initializes WebBug when it has no manifest, fills the settings controls
    /// and creates the icon caches that UpdateGlobalStatus needs.
    /// </summary>
    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
      if (!WebBug.HasManifest)
      {
        WebBug.Initialize();
      }
      LoadSettings();
      _icons = new Dictionary<string, Icon>();
      _bitmaps = new Dictionary<string, BitmapImage>();
    }

    /// <summary>
    /// Saves the window position, truncated to whole numbers, for the next start; a failed save is
    /// logged and closing continues.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      Settings.WindowX = (int)Left;
      Settings.WindowY = (int)Top;
      try
      {
        Settings.SaveSettings();
      }
      catch (Exception)
      {
        Logging.Instance.Error(_logContext, "Cannot save settings");
      }
      Logging.Instance.Debug(_logContext, "Close App -----------------------------------");
      Logging.Instance.Flush();
      Trace.Flush();
      base.OnClosed(e);
    }

    /// <summary>
    /// The order matters here. The message hook must exist before any close so the close reason
    /// gets recorded, and the tray icon must exist before polling starts, since ProcessAppState and
    /// UpdateGlobalStatus write to it.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs args)
    {
      PresentationSource ps = PresentationSource.FromDependencyObject(this);
      ((HwndSource)ps).AddHook(new HwndSourceHook(WndProc));
      InitTrayIcon();
      // Polling starts on load only when server, user name and password are all stored; otherwise
      // the initial no-data panel stays.
      if (CanStartPoller())
      {
        StartPollingInternal();
      }
      if (Settings.SoftwareGraphicsOverride)
      {
        HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
        HwndTarget hwndTarget = source.CompositionTarget;
        // Software rendering is applied only here on load, so saving the setting does not switch
        // the mode of a running window.
        hwndTarget.RenderMode = RenderMode.SoftwareOnly;
      }

      // Without a manifest, the share panel is moved and uses the fixed link; with one, its action
      // items decide the rate link, the ad and the extra tabs.
      if (!WebBug.HasManifest)
      {
        shareContent.Margin = new Thickness(10, 130, 0, 0);
        imgSwLogo.ToolTip = "www.vendor.example";
        swlogoLink = "http://www.vendor.example";
        shareContent.RateLink = swlogoLink;
      }
      else
      {
        if (WebBug.ActionItems.ContainsKey("ratethis"))
        {
          WebBug.WebAction action = WebBug.ActionItems["ratethis"];
          if (!String.IsNullOrEmpty(action.Title)) //if there is a title, it is still possible for url to not be set
          {
            swlogoLink = action.Url;
            shareContent.RateLink = swlogoLink;
          }
          else
          {
            shareContent.Visibility = System.Windows.Visibility.Collapsed;
          }
        }
        if (WebBug.ActionItems.ContainsKey("ad_main"))
        {
          WebBug.WebAction action = WebBug.ActionItems["ad_main"];
          if (!String.IsNullOrEmpty(action.Url))
          {
            // The ad is hidden while it navigates and shown once the page has loaded.
            adControl.webContent.wbBrowser.Navigated += (o, s) => { adControl.Visibility = System.Windows.Visibility.Hidden; };
            adControl.webContent.wbBrowser.LoadCompleted += (o, s) => { adControl.Visibility = System.Windows.Visibility.Visible; };
            adControl.webContent.LoadUrl(action.Url);
          }
        }

        // Used to watch IsSelected on each added tab, so its page loads only when the tab is first
        // selected.
        DependencyPropertyDescriptor dpDesc = DependencyPropertyDescriptor.FromProperty(TabItem.IsSelectedProperty, typeof(TabItem));
        WebBug.WebImage newImage = WebBug.GetImage("tabheadernew");
        foreach (KeyValuePair<string, WebBug.TabInfo> keyPair in WebBug.TabItems)
        {
          TabItem tabItem = new TabItem();
          // A tab gets the "new" badge when its content was updated after the user last viewed it
          // and a badge image exists.
          if ((keyPair.Value.LastUpdated > Settings.DateTabLastViewed(keyPair.Key)) && (newImage.Image != null))
          {
            tabItem.Header = GetTabItemHeader(keyPair.Key, true, newImage.Image, newImage.TextRelation);
          }
          else
          {
            tabItem.Header = GetTabItemHeader(keyPair.Key, false, null, WebBug.TextRelation.Overlay);
          }
          Uri uri = new Uri(keyPair.Value.Url);
          WebContentControl webContent = new WebContentControl();

          EventHandler handler = null;
          // The handler removes itself on the first IsSelected change, so the page loads once; the
          // variable is declared first so the lambda can refer to itself.
          handler = (o, e) =>
          {
            dpDesc.RemoveValueChanged(tabItem, handler);
            webContent.LoadUrl(uri.ToString());
          };

          tabItem.Content = webContent;
          // Ctrl plus left click opens the tab's page in the default browser; without Ctrl the
          // press reaches the tab as usual.
          tabItem.PreviewMouseLeftButtonDown += (o, e) =>
          {
            if (((Keyboard.Modifiers & ModifierKeys.Control) == 0))
              return;
            Process.Start(uri.ToString());
          };

          // Marks the tab as dynamic, which tcTabs_SelectionChanged and tcTabs_MouseUp check.
          tabItem.Tag = new TabItemDescriptor()
          {
            IsDynamic = true
          };
          // Every tab is inserted at index 2, so the added tabs end up in reverse order of
          // enumeration after the first two items.
          tcTabs.Items.Insert(2, tabItem);

          dpDesc.AddValueChanged(tabItem, handler);
        }
      }
      Logging.Instance.Debug(_logContext, "Application started--------------------------");
    }

    /// <summary>
    /// First closes other windows and hides the tray icon. A system-menu close recorded by WndProc
    /// stops polling; every other reason, including the default None, takes the shutdown branch and
    /// sends the share counts.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      CloseInternal();
      if (_closeReason == System.Windows.Forms.CloseReason.UserClosing)
      {
        StopPollingInternal();
      }
      else
      { //shut down
        WebBug.SendShareCounts();
      }

      base.OnClosing(e);
    }

    #endregion

    /// <summary>
    /// The Help command runs the same launcher as the help button.
    /// </summary>
    private void Window_Help_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      App.LaunchHelp();
    }

    private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      App.PerformLaunch("http://www.vendor.example/?CMP=product");
    }

    /// <summary>
    /// SelectionChanged also bubbles up from selectors inside the tabs, such as combo boxes, so the
    /// name check ignores those.
    /// </summary>
    private void tcTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      TabControl tc = sender as TabControl;
      if (tc != null && tc.Name == "tcTabs")
      {
        String headerText = String.Empty;
        var tabItem = GetTabItemFromList(e.AddedItems);
        TabItemDescriptor tabSettings = null;
        if (tabItem != null)
        {
          tabSettings = tabItem.Tag as TabItemDescriptor;
        }
        // For a dynamic tab, the badge is removed by rebuilding the header without an image, and
        // the tab is recorded as viewed under its trimmed lower-case name.
        if (tabSettings != null && tabSettings.IsDynamic)
        {
          StackPanel stackPanel = tabItem.Header as StackPanel;
          if (stackPanel != null)
          {
            // Headers built by GetTabItemHeader carry the text in Tag; otherwise the last
            // TextBlock child supplies it.
            if (stackPanel.Tag != null && stackPanel.Tag is string)
            {
              headerText = stackPanel.Tag.ToString();
            }
            else
            {
              foreach (var visualItem in stackPanel.Children)
              {
                TextBlock textBlock = visualItem as TextBlock;
                if (textBlock != null)
                {
                  headerText = textBlock.Text;
                }
              }
            }
            if (headerText.Trim().Length > 0)
            {
              tabItem.Header = GetTabItemHeader(headerText, false, null, WebBug.TextRelation.Overlay);
            }
          }
          else
          {
            // A header that is not a panel, such as a plain string, gives its ToString text.
            headerText = tabItem.Header.ToString();
          }
          String headerTextLower = headerText.Trim().ToLowerInvariant();
          if (headerTextLower.Length > 0)
          {
            Settings.MarkTabAsViewed(headerTextLower);
          }
        }
      }
      // Runs for every selection change, including bubbled ones, and swaps the gear image to show
      // whether the settings tab is the active one.
      if (tcTabs.SelectedItem != null)
      {
        if (((TabItem)tcTabs.SelectedItem).Name == "tiSettings")
        {
          String img = "pack://application:,,,/SRTM;component/Images/gear2.png";
          imgSettingsGear.Source = new BitmapImage(new Uri(img));
          // Opening the settings tab shows an empty result after a successful test and a gray hint
          // otherwise.
          if (_connectionValid)
          {
            txtResult.Text = String.Empty;
          }
          else
          {
            txtResult.Text = "This session has not been authenticated";
            txtResult.Foreground = Brushes.Gray;
          }
        }
        else
        {
          String img = "pack://application:,,,/SRTM;component/Images/gear_inactive.png";
          imgSettingsGear.Source = new BitmapImage(new Uri(img));
        }
      }
    }

    /// <summary>
    /// Returns the first TabItem in the list, skipping other item types, or null for a null list or
    /// no match.
    /// </summary>
    TabItem GetTabItemFromList(IList list)
    {
      if (list == null) return null;
      TabItem tabItem = null;
      foreach (var item in list)
      {
        var tItem = item as TabItem;
        if (tItem != null)
        {
          tabItem = tItem;
          break;
        }
      }
      return tabItem;
    }
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      if ((e != null) && (e.Uri != null))
        App.PerformLaunch(e.Uri.ToString());
    }

    #region Disable maximize window

    /// <summary>
    /// Clears the maximize-box bit of the window style through the native handle, so the title bar
    /// offers no maximize; it needs the handle, which is why OnSourceInitialized calls it.
    /// </summary>
    private void DisableMaximizeButton()
    {
      const int GWL_STYLE = -16;
      const int WS_MAXIMIZEBOX = 0x00010000;   // The window has a maximize button
      WindowInteropHelper wih = new WindowInteropHelper(this);
      IntPtr hwnd = wih.Handle;
      int currentStyleValue = NativeMethods.GetWindowLongPtr(hwnd, GWL_STYLE);
      NativeMethods.SetWindowLongPtr(hwnd, GWL_STYLE, currentStyleValue & ~WS_MAXIMIZEBOX);
    }
    #endregion

    #region Mail, twitter, Facebook & other sharing

    private void textUpdateFacebook_MouseUp(object sender, MouseButtonEventArgs e)
    {
      WebBug.PerformShareAction("facebook");
    }

    private void textTweet_MouseUp(object sender, MouseButtonEventArgs e)
    {
      WebBug.PerformShareAction("twitter");
    }

    private void textEmail_MouseUp(object sender, MouseButtonEventArgs e)
    {
      WebBug.PerformShareAction("email");
    }

    /// <summary>
    /// A failure to start the browser is logged instead of thrown.
    /// </summary>
    private void imgSwLogo_MouseUp(object sender, MouseButtonEventArgs e)
    {
      try
      {
        Process.Start("http://www.vendor.example");
      }
      catch (Exception ex)
      {
        Logging.Instance.Error(_logContext, "Failed to start http://www.vendor.example: " + ex);
      }
    }

    /// <summary>
    /// Opens swlogoLink as Window_Loaded last set it; a failed start is logged.
    /// </summary>
    private void RateAndReviewClick()
    {
      try
      {
        Process.Start(swlogoLink);
      }
      catch (Exception ex)
      {
        Logging.Instance.Error(_logContext, "Failed to start" + swlogoLink + ": " + ex);
      }
    }
    #endregion

    /// <summary>
    /// Server, user name and password must all be non-empty; the proxy settings are optional.
    /// </summary>
    private bool CanStartPoller()
    {
      if (!String.IsNullOrEmpty(Settings.Server) &&
        !String.IsNullOrEmpty(Settings.Username) &&
        !String.IsNullOrEmpty(Settings.Password))
      {
        return true;
      }
      return false;
    }


    /// <summary>
    /// Saves the settings tab and decides how polling reacts. Changed credentials restart or stop
    /// polling. Otherwise an interval change is passed to the running poller and the cached data is
    /// redrawn with the new thresholds and limits.
    /// </summary>
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      // Nothing is saved while a threshold or the poll interval fails validation.
      if (!ValidateSettingsInputs())
        return;
      //
      // check if credentials were changed
      //
      var p1 = Settings.Server != txtServer.Text ||
               Settings.Username != txtUsername.Text ||
               Settings.Password != txtPassword.Password;

      // p1 is true when server, user name or password differ from the stored values; p2 compares
      // the raw interval text, so " 30" against a stored 30 counts as changed.
      var p2 = txtPollInterval.Text != Settings.PollInterval.ToString();
      // The logging combo holds TraceLevel values in ascending order, so its index equals the
      // level's numeric value.
      Settings.LoggingLevel = cbLoggingLevel.SelectedIndex;
      Settings.ShowDebugWindowOnError = cboShowException.IsChecked.Value;
      Settings.ShowTrayNotifications = cboShowTrayNotifications.IsChecked.Value;
      Settings.SoftwareGraphicsOverride = cboOverrideGraphicAcceleration.IsChecked.Value;
      // The interval text has passed validation above; Trim allows surrounding spaces.
      Settings.PollInterval = Convert.ToInt32(txtPollInterval.Text.Trim());
      Settings.Server = txtServer.Text;
      Settings.Username = txtUsername.Text;
      Settings.Password = txtPassword.Password;
      Settings.WarningThreshold = txtWarning.Text;
      Settings.ErrorThreshold = txtError.Text;
      Settings.ShowTop = cbShowTop.Text;
      Settings.ShowTopVMs = cbShowTopVMs.Text;
      Settings.SaveSettings();
      //
      // Clear binding error added after test connection
      //
      ClearCredentialsErrors();

      // The new logging level takes effect at once.
      Logging.SetTraceLevel((TraceLevel)Settings.LoggingLevel);
      bool canStart = CanStartPoller();
      if (Logging.Instance != null) Logging.Instance.Flush();
      if (p1)
      {
        // Dropping the cached rows means expander state is not carried over to the new connection.
        prevHtdItems = null;
        if (canStart)
        {
          StartPollingInternal();
        }
        else
        {
          StopPollingInternal();
        }
      }
      else
      {
        if (canStart)
        {
          if (p2 && _poller != null)
            _poller.UpdateInterval();
          // Redrawing cached data applies new thresholds, ShowTop and ShowTopVMs at once;
          // OnDataReady is called here on the UI thread, so its Dispatcher.Invoke runs the body
          // directly.
          if (prevData != null)
            OnDataReady(prevData);
        }
        else
        {
          StopPollingInternal();
        }
      }
      Logging.Instance.Debug(_logContext, "Settings saved");
      // Goes back to the first tab after saving.
      tcTabs.SelectedIndex = 0;
    }

    /// <summary>
    /// Fills the settings controls from the stored settings; credentials and thresholds go to
    /// SettingsInfo.Instance rather than to the controls. Called from OnInitialized.
    /// </summary>
    private void LoadSettings()
    {
      // Enum.GetValues returns TraceLevel values sorted by value, from Off to Verbose, so combo
      // index and level match.
      var items = Enum.GetValues(typeof(TraceLevel));
      cbLoggingLevel.Items.Clear();
      foreach (var item in items)
      {
        cbLoggingLevel.Items.Add(item);
      }
      // Called before any Settings value is read below.
      Settings.CheckLoadSettings();
      cbLoggingLevel.SelectedItem = (TraceLevel)Settings.LoggingLevel;
      cboShowException.IsChecked = Settings.ShowDebugWindowOnError;
      cboShowTrayNotifications.IsChecked = Settings.ShowTrayNotifications;
      cboOverrideGraphicAcceleration.IsChecked = Settings.SoftwareGraphicsOverride;
      txtPollInterval.Text = Settings.PollInterval.ToString();
      cbShowTop.Text = Settings.ShowTop;
      cbShowTopVMs.Text = Settings.ShowTopVMs;
      Topmost = Settings.TopMost;
      SettingsInfo.Instance.Server = Settings.Server;
      SettingsInfo.Instance.Username = Settings.Username;
      SettingsInfo.Instance.Password = Settings.Password;
      SettingsInfo.Instance.Warning = Settings.WarningThreshold;
      SettingsInfo.Instance.Error = Settings.ErrorThreshold;
      if (Logging.Instance != null) Logging.Instance.Flush();
      Logging.Instance.Debug(_logContext, "Settings loaded");
    }

    /// <summary>
    /// The threshold rules stay off outside this check: they are switched on, UpdateSource pushes
    /// each text through its binding to run validation, and they are switched off again. Assumes
    /// the threshold rule is the first rule of each binding.
    /// </summary>
    private bool ValidateSettingsInputs()
    {
      // enable validation temporarily
      var ruleWarn = txtWarning.GetBindingExpression(TextBox.TextProperty).ParentBinding.ValidationRules[0] as ThresholdsValidationRule;
      var ruleErr = txtError.GetBindingExpression(TextBox.TextProperty).ParentBinding.ValidationRules[0] as ThresholdsValidationRule;
      ruleWarn.IsActive = true;
      ruleErr.IsActive = true;
      txtWarning.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      txtError.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      txtPollInterval.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      ruleWarn.IsActive = false;
      ruleErr.IsActive = false;
      return !Validation.GetHasError(txtWarning) && !Validation.GetHasError(txtError) && !Validation.GetHasError(txtPollInterval);
    }

    /// <summary>
    /// Pushing each text into its binding source runs that binding's validation; returns false if
    /// any of the three fields is invalid, and then no test is started.
    /// </summary>
    private bool ValidateCredentialsSet()
    {
      // temporarily update binding source and validate
      txtServer.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      txtUsername.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      txtPassword.GetBindingExpression(BoundPasswordBox.BoundPasswordProperty).UpdateSource();
      return !Validation.GetHasError(txtServer) && !Validation.GetHasError(txtUsername) && !Validation.GetHasError(txtPassword);
    }

    /// <summary>
    /// Removes validation errors that a test connection left on the credential fields once the
    /// settings are saved.
    /// </summary>
    private void ClearCredentialsErrors()
    {
      Validation.ClearInvalid(txtServer.GetBindingExpression(TextBox.TextProperty));
      Validation.ClearInvalid(txtUsername.GetBindingExpression(TextBox.TextProperty));
      Validation.ClearInvalid(txtPassword.GetBindingExpression(BoundPasswordBox.BoundPasswordProperty));
    }

    private void textReview_MouseUp(object sender, MouseButtonEventArgs e)
    {
      RateAndReviewClick();
    }

    /// <summary>
    /// Clicking a dynamic tab moves focus back to the tab control.
    /// </summary>
    private void tcTabs_MouseUp(object sender, MouseButtonEventArgs e)
    {
      if (tcTabs.SelectedItem != null)
      {
        var tag = ((TabItem)tcTabs.SelectedItem).Tag as TabItemDescriptor;
        if (tag != null && tag.IsDynamic)
        {
          tcTabs.Focus();
        }
      }
    }

    /// <summary>
    /// Hook on the window's message loop that only records why the window is about to close; it
    /// never marks a message handled, so normal processing goes on.
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
    {
      const int WM_QUERYENDSESSION = 0x0011;
      const int WM_ENDSESSION = 0x0016;
      const int WM_SYSCOMMAND = 0x0112;
      const int SC_CLOSE = 0xF060;

      switch (msg)
      {
        case WM_QUERYENDSESSION:
        case WM_ENDSESSION:
          _closeReason = System.Windows.Forms.CloseReason.WindowsShutDown;
          break;

        case WM_SYSCOMMAND:
          // The low four bits of a system command are used by the system, so they are masked off
          // before the comparison with SC_CLOSE.
          int command = wParam.ToInt32() & 0xfff0;
          if (command == SC_CLOSE)
            _closeReason = System.Windows.Forms.CloseReason.UserClosing;
          break;
      }

      return IntPtr.Zero;
    }

    #region Test connection
    /// <summary>
    /// Cancels a running test: tells the provider to cancel, resets threadId so the old thread's
    /// result is dropped, and reports "Connection aborted" at once.
    /// </summary>
    private void AbortTestConnection()
    {
      if (m_connThread != null)
      {
        VMDataProvider.CancelTestConnection();
        threadId = -1;
        m_connThread = null;
        TestComplete(new TestConnectionResult() { Message = "Connection aborted" });
      }
    }

    /// <summary>
    /// The same button starts a test or cancels the one that is running.
    /// </summary>
    private void ProcessTestConnection()
    {
      if (m_connThread != null)
      {
        AbortTestConnection();
        return;
      }
      //
      // test to see if all the values are entered and are valid in the txtBoxes - we need to prompt the user right now rather then attempt to connect
      //
      if (ValidateCredentialsSet())
      {
        btnTestConnection.Content = new System.Windows.Controls.TextBlock()
        {
          Text = "Cancel"
        };
        imgConnectionProgress.Visibility = System.Windows.Visibility.Visible;
        txtResult.Text = String.Empty;
        // The result text and the OK button stay disabled until TestComplete, so the settings
        // cannot be saved during a test.
        txtResult.IsEnabled = false;
        btnOkSettings.IsEnabled = false;
        ConnectionInfo conn = new ConnectionInfo()
        {
          IP = txtServer.Text,
          UserName = txtUsername.Text,
          Password = txtPassword.Password
        };

        // Stored proxy credentials are reused for the test, as in StartPolling.
        if (!String.IsNullOrEmpty(Settings.ProxyPassword) && !String.IsNullOrEmpty(Settings.ProxyUsername))
        {
          conn.ProxyCredentials = new PromptCredentialsResult()
          {
            UserName = Settings.ProxyUsername,
            Password = Settings.ProxyPassword
          };
        }
        m_connThread = new Thread(TestConnection);
        // A background thread does not keep the process alive if the app exits during a test.
        m_connThread.IsBackground = true;
        // threadId is set before Start so the new thread finds its own id and runs; after an abort
        // or a newer test it no longer matches.
        threadId = m_connThread.ManagedThreadId;
        m_connThread.Start(conn);
      }
    }

    private void btnTestConnection_Click(object sender, RoutedEventArgs e)
    {
      ProcessTestConnection();
    }

    /// <summary>
    /// Runs on the UI thread: restores the button, colors the message green or red, records whether
    /// the connection is valid and clears the thread field.
    /// </summary>
    private void TestComplete(TestConnectionResult result)
    {
      btnTestConnection.Content = new System.Windows.Controls.TextBlock()
      {
        Text = "Test Connection"
      };
      txtResult.Text = result.Message;
      txtResult.IsEnabled = true;
      btnOkSettings.IsEnabled = true;
      txtResult.Foreground = result.Connected ? Brushes.Green : Brushes.Red;
      imgConnectionProgress.Visibility = System.Windows.Visibility.Collapsed;
      _connectionValid = result.Connected;
      m_connThread = null;
    }

    /// <summary>
    /// Id of the one test thread whose result is still wanted; -1 means none.
    /// </summary>
    private int threadId = -1;
    private void TestConnection(object data)
    {
      ConnectionInfo conn = (ConnectionInfo)data;
      Exception exc = null;
      bool success = false;
      // A thread whose id no longer matches, after an abort or a newer test, exits here without
      // connecting.
      if (threadId == Thread.CurrentThread.ManagedThreadId)
      {
        // Repeats only when the server answers 407, proxy authentication required, and the prompt
        // returns credentials; any other result or error ends the loop with that outcome.
        for (; ; )
        {
          success = VMDataProvider.TestConnection(conn, out exc);
          // retry if the exception was web exception and requests cred prompt (proxy auth issue)
          if (exc == null || !(exc is WebException))
            break;
          var webEx = exc as WebException;
          if (webEx.Status != WebExceptionStatus.ProtocolError ||
            !(webEx.Response is HttpWebResponse) ||
            (webEx.Response as HttpWebResponse).StatusCode != HttpStatusCode.ProxyAuthenticationRequired)
            break;
          try
          {
            // Prompts on the UI thread through OnPromt; a null answer ends the loop with the 407
            // error as the result.
            PromptCredentialsResult res = OnPromt((webEx.Response as HttpWebResponse).ResponseUri.Host);
            if (res != null)
            {
              conn.ProxyCredentials = res;
              continue;
            }
          }
          catch
          {
            // An exception from the prompt leads to another connection attempt.
            continue;
          }
          break;
        }
        var result = new TestConnectionResult { Connected = success, Message = exc != null ? exc.Message : "Successfully connected to server." };
        if (threadId == Thread.CurrentThread.ManagedThreadId)
        {
          // Checked again after the connect, which can take long, since an abort may have happened
          // meanwhile; the result is then delivered synchronously on the UI thread.
          this.Dispatcher.Invoke(new TestCompleteDelegate(TestComplete), new object[] { result });
        }
      }
    }
    #endregion

    #region Number validation

    private void num_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
      // Each typed piece must parse on its own as an Int32, so typed digits pass while a lone
      // minus sign, letter or space is rejected.
      e.Handled = !IsNumericText(e.Text);
    }

    private void num_Pasting(object sender, DataObjectPastingEventArgs e)
    {
      // Pasted text must parse as a whole: "123" is accepted, while "12a" or a paste without text
      // cancels the paste.
      var pastedText = e.DataObject.GetData(typeof(string)) as string;
      if (!IsNumericText(pastedText))
      {
        e.CancelCommand();
        e.Handled = true;
      }
    }

    private bool IsNumericText(string str)
    {
      int box = 0;
      return Int32.TryParse(str, out box);
    }
    #endregion

    private void btnEditSettings_Click(object sender, RoutedEventArgs e)
    {
      tcTabs.SelectedIndex = 1;
    }

    private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      tcTabs.SelectedIndex = 0;
    }

    /// <summary>
    /// Changes only the item objects, so this assumes they notify the bound expanders. The list is
    /// null before the first data arrives and after an error, and then there is nothing to change.
    /// </summary>
    private void ExpanderMenu_Click(object sender, RoutedEventArgs e)
    {
      // A Tag of "1" expands every row; any other value collapses them.
      var expand = (sender as MenuItem).Tag.ToString() == "1";
      if (prevHtdItems != null)
      {
        foreach (var htdItem in prevHtdItems)
        {
          htdItem.IsItemExpanded = expand;
        }
      }
    }

    private void ExpanderSubMenu_Click(object sender, RoutedEventArgs e)
    {
      // The menu item's Tag is the sort key 1 to 3; Int32.Parse throws for a Tag that is not a
      // number.
      var sender_Tag = (sender as MenuItem).Tag.ToString();
      int menu_Tag_asInt = Int32.Parse(sender_Tag);
      var mi = sender as MenuItem;
      var it = mi.Parent as MenuItem;
      // Unchecks every sibling and then checks the clicked item, so the items act like radio
      // buttons.
      foreach (MenuItem item in it.Items)
      {
        item.IsChecked = false;
      }
      mi.IsChecked = true;
      if (menu_Tag_asInt != sortBy)
      {
        sortBy = menu_Tag_asInt;
        if (prevHtdItems != null)
        {
          int siConverted = 0;
          Int32.TryParse(Settings.ShowTop, out siConverted);
          // The cached rows are re-sorted in place and rebound without a poll. ItemsSource is
          // cleared first so the control rebuilds from the reordered list, and the ShowTop limit
          // is applied as in OnDataReady.
          SortItems(prevHtdItems);
          this.htdContainer.ItemsSource = null;
          if ((siConverted > 0) && (prevHtdItems.Count > siConverted))
          {
            this.htdContainer.ItemsSource = (prevHtdItems.Take(siConverted));
          }
          else
          {
            this.htdContainer.ItemsSource = prevHtdItems;
          }
        }
      }

    }

    /// <summary>
    /// Closes every other window, such as an ExceptionWindow, then hides the tray icon so it does
    /// not stay in the notification area after exit.
    /// </summary>
    private void CloseInternal()
    {
      foreach (Window wnd in Application.Current.Windows)
      {
        // close all other opened windows - they may prevent app shut down,
        //  e.g. ExceptionWindow when the exception is thrown from other thread
        if (this != wnd)
          wnd.Close();
      }
      if (_trayIcon != null)
        _trayIcon.Visible = false;
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);
      // The native handle exists from this point on, which DisableMaximizeButton needs.
      DisableMaximizeButton();
    }

    /// <summary>
    /// Recomputed on each measure pass, so the height limit follows the screen the window is on.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
      // limit window height to available screen size
      this.MaxHeight = this.GetAvailableScreenHeight();
      return base.MeasureOverride(availableSize);
    }

    /// <summary>
    /// Any edit of a watched field invalidates an earlier test result.
    /// </summary>
    private void txt_TextChanged(object sender, TextChangedEventArgs e)
    {
      txtResult.Text = "This session has not been authenticated";
      txtResult.Foreground = Brushes.Gray;
      _connectionValid = false;
    }
  }
}
