/*
 * View model behind the main settings window: it discovers connected displays, opens either one
 * multi-display runtime session or a single-display session, and turns the user's output and
 * linked-type choices into a runtime multi-display mode. LoadedAsync must run first. It fills the
 * device arrays, session list and handle index that every later handler reads, then starts a
 * once-per-second timer that polls the session and shuts the application down on a system error.
 * The UsedMultiSessionHandleIndex property and IsConnectedMultiSession are shared across all
 * handlers. They decide which session the camera window, overlay messenger, version query and mode
 * change target. Window height and position are fitted to the monitor the window sits on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SRDisplayXRSettingTool;
using SRDisplayXRSettingTool.ViewModel;

namespace SRDisplayMultiSettingTool
{
    /// <summary>
    /// Bound as the window's data context. Properties the methods assign directly raise
    /// PropertyChanged by hand through CallPropertyChanged, so each new bound property needs its
    /// own notification call.
    /// </summary>
    class MultiSettingToolMainViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public MultiSettingToolMainViewModel()
        {
            // Index 0 is both the default multi-session handle and the value passed for a single
            // session (see CheckSessionSate).
            UsedMultiSessionHandleIndex = kUnsedIndex;
            IsErrorShutdown = false;
            IsNotConnectedSR1Only = true;

            OpenWidowsDisplaySetting = new OpenWidowsDisplaySettingCommand();
            ClickedSRDisplayCustomButton = new SRDisplayCustomButtonCommand();

            // Maps the product_id strings reported by the runtime to the tab layout chosen in
            // UpdateTabItems. Any product_id looked up here must be one of these three keys, or
            // the dictionary indexer throws.
            SRDisplayTypeMap = new Dictionary<string, SRDisplayType>();
            SRDisplayTypeMap.Add("ELF-SR1", SRDisplayType.SR1);
            SRDisplayTypeMap.Add("ELF-SR2", SRDisplayType.SR2);
            SRDisplayTypeMap.Add("ELF-MN1", SRDisplayType.MN1);
        }

        /// <summary>
        /// Runs once when the window loads. It shows the busy overlay, enumerates devices, opens a
        /// session, mirrors the runtime's current mode into the radio-button fields, then sizes and
        /// positions the window and starts session polling before closing the overlay.
        /// </summary>
        public async Task LoadedAsync()
        {
            SRDisplayMessenger.Instance.CastShowOverlay(true);

            // Get only ELF-SR1/SR2
            ConnectableSingleDisplayDeviceInfos = SRDisplayXRCorePlugin.Instance.GetDeviceList();
            // GetDeviceList may return null, so the filter only runs on a real array. Later steps
            // that read .Length assume it is non-null.
            if (ConnectableSingleDisplayDeviceInfos != null)
            {
                ConnectableSingleDisplayDeviceInfos = ConnectableSingleDisplayDeviceInfos
                    .Where(value => value.product_id != "Deviceless")
                    .ToArray();
            }

            // Time-consuming processing(1-3sec) is excuted on asynchronous thread.
            await Task.Run(async () =>
            {
                // Get only ELF-SR1/SR2
                var multiSRDisplayDeviceInfos = SRDisplayXRCorePlugin.Instance.GetMultiDisplayDeviceList();
                // Builds the device-info array that both session attempts (here and in
                // ReconectedMultiDisplay) and IsSRDisplayOverlapping read.
                ConnectableMultiDisplayDeviceInfos = new SonyOzDeviceInfo[multiSRDisplayDeviceInfos.Length - 1];
                for (int i = 0; i < multiSRDisplayDeviceInfos.Length - 1; i++)
                {
                    ConnectableMultiDisplayDeviceInfos[i] = multiSRDisplayDeviceInfos[i].device_info;
                }

                // ConnectedMultiSRDisplayCount is the number of sessions the runtime opened. Zero
                // means the multi-display API could not be used and the single-display path below
                // is taken.
                MultiSRDisplayDeviceInfoList = SRDisplayXRCorePlugin.Instance.BeginXrRuntimeMultiSession(ConnectableMultiDisplayDeviceInfos);
                ConnectedMultiSRDisplayCount = MultiSRDisplayDeviceInfoList != null ? MultiSRDisplayDeviceInfoList.Count : 0;
                UsedMultiSessionHandleIndex = ConnectedMultiSRDisplayCount != 0 ? MultiSRDisplayDeviceInfoList[0].sessionIndex : kUnsedIndex; //base
                IsConnectedMultiSession = true;

                // Set Radio Buttton
                if (ConnectedMultiSRDisplayCount != 0)
                {
                    // Multi Display API mode
                    _selectedMultiDisplayMode = SRDisplayXRCorePlugin.Instance.GetMultiDisplayMode(UsedMultiSessionHandleIndex);
                    // The private fields are written directly rather than through the setters.
                    // This keeps ChangeSelectedMultiDisplayMode from sending the same mode back to
                    // the runtime during load; the matching PropertyChanged calls are raised after
                    // the switch. The column count gives one row of N for horizontal and a 2-wide
                    // grid, so four grid displays lay out 2 by 2.
                    switch (_selectedMultiDisplayMode)
                    {
                        case SonyOzMultiDisplayMode.kModeSingleSRDisplay:
                            SelectUniformGridColums = 1;
                            _selectedOutputType = OutputType.SingleDisplay;
                            _selectedLinkedType = LinkedType.Vertical;
                            break;

                        case SonyOzMultiDisplayMode.kModeVerticalUniformSRDisplays:
                            SelectUniformGridColums = 1;
                            _selectedOutputType = OutputType.MultiDisplay;
                            _selectedLinkedType = LinkedType.Vertical;
                            break;

                        case SonyOzMultiDisplayMode.kModeHorizontalUniformSRDisplays:
                            SelectUniformGridColums = ConnectedMultiSRDisplayCount;
                            _selectedOutputType = OutputType.MultiDisplay;
                            _selectedLinkedType = LinkedType.Horizontal;
                            break;

                        case SonyOzMultiDisplayMode.kModeGridUniformSRDisplays:
                            SelectUniformGridColums = 2;
                            _selectedOutputType = OutputType.MultiDisplay;
                            _selectedLinkedType = LinkedType.Grid;
                            break;

                        case SonyOzMultiDisplayMode.kModeMultiOutput:
                            SelectUniformGridColums = 1;
                            _selectedOutputType = OutputType.MultiOutput;
                            _selectedLinkedType = LinkedType.Vertical;
                            break;
                    }

                    // Multi sessions always use the SR2 tab layout.
                    UpdateTabItems(SRDisplayType.SR2);
                }
                else
                {
                    // Single Display API mode
                    _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeSingleSRDisplay; //base
                    SelectUniformGridColums = 1;
                    _selectedOutputType = OutputType.SingleDisplay;
                    _selectedLinkedType = LinkedType.Vertical;

                    // Devices were listed for multi use and match the single list in number, yet
                    // no multi session opened. That is handled as a runtime error: the error of
                    // session 0 is reported and the application shuts down.
                    if (ConnectableMultiDisplayDeviceInfos.Length != 0 && ConnectableMultiDisplayDeviceInfos.Length == ConnectableSingleDisplayDeviceInfos.Length)
                    {
                        // When a runtime error occurs.
                        SRDisplayErrorHandler.HandleXrSystemError(SRDisplayXRCorePlugin.Instance.GetXrSystemError(0));
                        IsErrorShutdown = true;
                        // This runs on a thread-pool thread, so Shutdown is marshalled to the UI
                        // dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Application.Current.Shutdown();
                        });

                        // This leaves only the lambda. The steps after the await in LoadedAsync
                        // still run, while IsErrorShutdown makes every later CheckSessionSate
                        // return at once.
                        return; // NOP when the error occurred
                    }

                    // Opens a single session on the first listed device. On success the flags
                    // switch later polling and camera-window calls to single-session mode.
                    if (ConnectableSingleDisplayDeviceInfos.Length != 0)
                    {
                        // Wait a moment until display is recognized.
                        // If this delay is not there, MenuCommand is not recognized.
                        await Task.Delay(500);

                        // On failure the lambda returns early. Sorting, version text and the
                        // notifications below are skipped, but the window steps after the await
                        // still run.
                        if (!SRDisplayXRCorePlugin.Instance.BeginXrRuntimeSingleSession(ConnectableSingleDisplayDeviceInfos[0]))
                        {
                            return;
                        }
                        IsConnectedMultiSession = false;

                        IsNotConnectedSR1Only = false;
                    }
                    else
                    {
                        // When unsupported device or fail to connect is detected
                        SRDisplayErrorHandler.HandleXRRuntimeResult(SonyOzResult.kXrErrorNoHardware);
                        IsErrorShutdown = true;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Application.Current.Shutdown();
                        });

                        return; // NOP when the error occurred
                    }

                    // The tab layout follows the first device's product_id, which must be a key of
                    // SRDisplayTypeMap.
                    UpdateTabItems(SRDisplayTypeMap[ConnectableSingleDisplayDeviceInfos[0].product_id]);
                }

                // Sort target list
                SortMultiSRDisplayDeviceInfoListOnLinkedType(SelectedLinkedType);

                // Update SelectedLinkedType Items
                EnableSelectedLinkedType = _selectedOutputType == OutputType.MultiDisplay;

                // Software version
                SoftwareVersion = SRDisplayXRCorePlugin.Instance.GetRuntimeVersionString();

                // Display version
                UpdateDisplayVersion();

                CallPropertyChanged("SoftwareVersion");
                CallPropertyChanged("SelectUniformGridColums");
                CallPropertyChanged("SelectedOutputType");
                CallPropertyChanged("SelectedLinkedType");
                CallPropertyChanged("EnableSelectedLinkedType");
                CallPropertyChanged("IsNotConnectedSR1Only");

                // Overlay Messenger
                SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(UsedMultiSessionHandleIndex);

                // Draw a monitor of the SR Display on the Window.
                SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(true, UsedMultiSessionHandleIndex);

                // Update all UI
                SRDisplayMessenger.Instance.CastRefreshUI();
            });

            // Put this line outside of Task.Run(). Because AnchorableoverlayApp loses a tooltip if PC's resolution scale is high.
            UpdateScrollBar();

            // UpdateScrollBar also queues this call through _settledTimer. The direct call
            // repositions once right away.
            UpdateWindowPosition();

            // Polling starts only after the session exists, so the first tick checks an opened (or
            // deliberately skipped) session.
            StartDispatcherTimer();
            SRDisplayMessenger.Instance.CastCloseOverlay();
        }

        /// <summary>
        /// Stops polling, then does one last session error check before the camera window is
        /// unregistered. The unregister only happens while the plugin DLL is loaded.
        /// </summary>
        public void WindowClosing()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
            }

            CheckSessionSate(null, null);

            if (SRDisplayXRCorePlugin.Instance.CheckDLLLoad())
            {
                SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(false, UsedMultiSessionHandleIndex);
            }
        }

        /// <summary>
        /// Only Minimized and Normal are handled, so maximizing leaves the camera window as it is.
        /// Hiding and restoring only happen while the camera window is registered as shown.
        /// </summary>
        public void WindowStateChanged(WindowState windowState)
        {
            if (windowState == WindowState.Minimized)
            {
                if (SRDisplayXRCorePlugin.Instance.GetShowCameraWindow())
                {
                    // hide
                    SRDisplayXRCorePlugin.Instance.HideCameraWindow(true, UsedMultiSessionHandleIndex);
                }
            }
            else if (windowState == WindowState.Normal)
            {
                if (SRDisplayXRCorePlugin.Instance.GetShowCameraWindow())
                {
                    // restore
                    SRDisplayXRCorePlugin.Instance.HideCameraWindow(false, UsedMultiSessionHandleIndex);
                }
            }
        }

        #region DispatcherTimer
        /// <summary>
        /// Any earlier timer is stopped before it is replaced, so repeated calls never leave two
        /// timers ticking the same handler.
        /// </summary>
        private void StartDispatcherTimer()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
            }
            _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            _dispatcherTimer.Tick += CheckSessionSate;
            _dispatcherTimer.Start();
        }

        /// <summary>
        /// Tick handler, also called once from WindowClosing with null arguments. Once
        /// IsErrorShutdown is set it does nothing, so Shutdown is requested at most once from here.
        /// </summary>
        private void CheckSessionSate(object sender, EventArgs e)
        {
            if (IsErrorShutdown)
            {
                return;
            }

            // In single-session mode index 0 is queried regardless of UsedMultiSessionHandleIndex.
            int sessionIndex = IsConnectedMultiSession ? UsedMultiSessionHandleIndex : kUnsedIndex;
            // A stopping session is not checked for errors. Otherwise, when HandleXrSystemError
            // returns false, the application shuts down on the UI dispatcher.
            if (SRDisplayXRCorePlugin.Instance.GetSessionState(sessionIndex) != SonyOzSessionState.kSessionStateStopping)
            {
                if (!SRDisplayErrorHandler.HandleXrSystemError(SRDisplayXRCorePlugin.Instance.GetXrSystemError(sessionIndex)))
                {
                    IsErrorShutdown = true;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Application.Current.Shutdown();
                    });
                }
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Both command objects are created once in the constructor and never replaced.
        /// </summary>
        public ICommand OpenWidowsDisplaySetting { get; private set; }

        public ICommand ClickedSRDisplayCustomButton { get; private set; }
        #endregion

        #region Property
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void CallPropertyChanged(string propertyName)
        {
            // The null check means no notification is raised before the view subscribes.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region DisplayVersion
        public string SoftwareVersion { get; private set; }

        public string DisplayVersion { get; private set; }
        /// <summary>
        /// Queries the runtime for the session at the current handle index. It is called after
        /// every session or display switch so the shown firmware text follows the active display.
        /// </summary>
        public void UpdateDisplayVersion()
        {
            DisplayVersion = SRDisplayXRCorePlugin.Instance.GetDisplayVersionString(UsedMultiSessionHandleIndex);
            CallPropertyChanged("DisplayVersion");
        }
        #endregion

        #region OutputType
        /// <summary>
        /// Setting a new value recomputes whether the linked-type choice is enabled (only for
        /// MultiDisplay) and pushes the new mode to the runtime. Assigning the current value does
        /// nothing.
        /// </summary>
        public OutputType SelectedOutputType
        {
            get { return _selectedOutputType; }
            set
            {
                if (_selectedOutputType != value)
                {
                    _selectedOutputType = value;

                    // Update enable flag of SelectedLinkedType
                    EnableSelectedLinkedType = _selectedOutputType == OutputType.MultiDisplay;
                    CallPropertyChanged("EnableSelectedLinkedType");

                    ChangeSelectedMultiDisplayMode();
                }
            }
        }

        public bool EnableSelectedLinkedType { get; private set; }
        #endregion

        #region LinkedType
        /// <summary>
        /// Changing the value re-derives the runtime mode, column count and sort order through
        /// ChangeSelectedMultiDisplayMode.
        /// </summary>
        public LinkedType SelectedLinkedType
        {
            get { return _selectedLinkedType; }
            set
            {
                if (_selectedLinkedType != value)
                {
                    _selectedLinkedType = value;
                    ChangeSelectedMultiDisplayMode();
                }
            }
        }

        /// <summary>
        /// Reorders the session list in place by each display's monitor position, so the custom
        /// buttons and index-based selection follow the on-screen layout. A null or empty list is
        /// left as is.
        /// </summary>
        private void SortMultiSRDisplayDeviceInfoListOnLinkedType(LinkedType type)
        {
            if (MultiSRDisplayDeviceInfoList == null || MultiSRDisplayDeviceInfoList.Count == 0)
            {
                return;
            }

            switch (type)
            {
                case LinkedType.Vertical:
                    MultiSRDisplayDeviceInfoList.Sort((d1, d2) =>
                    {
                        return d1.info.target_monitor_rectangle.top.CompareTo(d2.info.target_monitor_rectangle.top);
                    });
                    break;

                case LinkedType.Horizontal:
                    MultiSRDisplayDeviceInfoList.Sort((d1, d2) =>
                    {
                        return d1.info.target_monitor_rectangle.left.CompareTo(d2.info.target_monitor_rectangle.left);
                    });
                    break;

                // The key is top plus half of left. With four 1920x1080 monitors at (0,0),
                // (1920,0), (0,1080) and (1920,1080), the keys are 0, 960, 1080 and 2040, which
                // gives row-by-row order.
                case LinkedType.Grid:
                    MultiSRDisplayDeviceInfoList.Sort((d1, d2) =>
                    {
                        var d1Value = d1.info.target_monitor_rectangle.top + (d1.info.target_monitor_rectangle.left / 2);
                        var d2Value = d2.info.target_monitor_rectangle.top + (d2.info.target_monitor_rectangle.left / 2);
                        return d1Value.CompareTo(d2Value);
                    });
                    break;
            }
        }
        #endregion

        #region GridMode
        /// <summary>
        /// Column count for the view's uniform grid of display buttons: 1 for vertical, single and
        /// duplicated output, the display count for horizontal, and 2 for grid.
        /// </summary>
        public int SelectUniformGridColums { get; private set; }

        /// <summary>
        /// Central mode switch, reached from both selection setters. It rebuilds the main window's
        /// panel for the output type, picks the runtime mode and column count, then sends the mode
        /// for the current handle index and notifies the column count. A MainWindow must be open,
        /// since mainWindow is used unchecked.
        /// </summary>
        private void ChangeSelectedMultiDisplayMode()
        {
            MainWindow mainWindow = (MainWindow)Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow);

            switch (SelectedOutputType)
            {
                case OutputType.SingleDisplay:
                    _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeSingleSRDisplay;
                    SelectUniformGridColums = 1;

                    // Create SingleDisplay mode panel to the MainWindow.
                    mainWindow.CreateSingleDisplayModePanel();
                    break;

                case OutputType.MultiDisplay:
                    // ReconectedMultiDisplay is async void and not awaited. It returns at its
                    // first await, so the steps below run with whatever handle index is set at
                    // that moment; it sends the chosen mode again once the new session is open.
                    if (!IsConnectedMultiSession)
                    {
                        ReconectedMultiDisplay();
                    }

                    switch (SelectedLinkedType)
                    {
                        case LinkedType.Vertical:
                            _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeVerticalUniformSRDisplays;
                            SelectUniformGridColums = 1;
                            break;

                        case LinkedType.Horizontal:
                            _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeHorizontalUniformSRDisplays;
                            SelectUniformGridColums = ConnectedMultiSRDisplayCount;
                            break;

                        case LinkedType.Grid:
                            _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeGridUniformSRDisplays;
                            SelectUniformGridColums = 2;
                            break;
                    }

                    // The list is re-sorted before the buttons are rebuilt, so button order
                    // matches the new linked type.
                    SortMultiSRDisplayDeviceInfoListOnLinkedType(SelectedLinkedType);
                    mainWindow.CreateSRDisplayCustomButtons();
                    break;

                case OutputType.MultiOutput:
                    if (!IsConnectedMultiSession)
                    {
                        ReconectedMultiDisplay();
                    }

                    mainWindow.CreateMultiOutputModePanel();

                    _selectedMultiDisplayMode = SonyOzMultiDisplayMode.kModeMultiOutput;
                    SelectUniformGridColums = 1;
                    break;
            }

            // Reached for every output type, so the runtime is always told the mode that matches
            // the panel just built.
            SRDisplayXRCorePlugin.Instance.SetMultiDisplayMode(_selectedMultiDisplayMode, UsedMultiSessionHandleIndex);
            CallPropertyChanged("SelectUniformGridColums");
        }

        /// <summary>
        /// Opens a multi session again after single-session use, with the overlay shown during the
        /// 1-3 second call. An empty result clears IsConnectedMultiSession and leaves the rest
        /// unchanged. Otherwise the new list is sorted and the mode chosen meanwhile is sent to it.
        /// </summary>
        private async void ReconectedMultiDisplay()
        {
            SRDisplayMessenger.Instance.CastShowOverlay(true);

            // Time-consuming processing(1-3sec) is excuted on asynchronous thread.
            await Task.Run(() =>
            {
                MultiSRDisplayDeviceInfoList = SRDisplayXRCorePlugin.Instance.BeginXrRuntimeMultiSession(ConnectableMultiDisplayDeviceInfos);
                if (MultiSRDisplayDeviceInfoList == null || MultiSRDisplayDeviceInfoList.Count == 0)
                {
                    IsConnectedMultiSession = false;
                    return; // Fail to connect
                }
                ConnectedMultiSRDisplayCount = MultiSRDisplayDeviceInfoList != null ? MultiSRDisplayDeviceInfoList.Count : 0;

                if (ConnectedMultiSRDisplayCount != 0)
                {
                    // The current handle index is kept when it is still among the new sessions;
                    // otherwise it falls back to the first session.
                    if (MultiSRDisplayDeviceInfoList.FindIndex(item => item.sessionIndex == UsedMultiSessionHandleIndex) == -1)
                    {
                        UsedMultiSessionHandleIndex = MultiSRDisplayDeviceInfoList[0].sessionIndex;
                    }
                }

                IsConnectedMultiSession = true;

                // The new list replaces the one the caller sorted, so it is sorted here too.
                SortMultiSRDisplayDeviceInfoListOnLinkedType(SelectedLinkedType);

                // Overlay Messenger
                SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(UsedMultiSessionHandleIndex);

                // Update all UI
                SRDisplayMessenger.Instance.CastRefreshUI();

                // Update Tab Items display mode
                UpdateTabItems(SRDisplayType.SR2);

                // Select tab 
                SelectedTabIndex = 1;
                // Tab 1 is the SR2 tab set by UpdateTabItems. It is selected again here after the
                // tab update.
                CallPropertyChanged("SelectedTabIndex");

                // Update displayVersion
                UpdateDisplayVersion();
            });

            // Back on the UI thread, after the caller has picked the mode for this session.
            if (IsConnectedMultiSession)
            {
                SRDisplayXRCorePlugin.Instance.SetMultiDisplayMode(_selectedMultiDisplayMode, UsedMultiSessionHandleIndex);
            }

            SRDisplayMessenger.Instance.CastCloseOverlay();
        }

        /// <summary>
        /// Switches to the device at index in ConnectableSingleDisplayDeviceInfos. ELF-SR1 and
        /// ELF-MN1 use a single session; any other product joins the multi session and uses the
        /// matching session handle. The camera window is unregistered first so it is never left on
        /// the previous session.
        /// </summary>
        public async void ChangeSelectedSingleDisplay(int index)
        {
            // Unregister before switching SR Display
            SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(false, UsedMultiSessionHandleIndex);

            SRDisplayMessenger.Instance.CastShowOverlay(true);

            // Time-consuming processing(1-3sec) is excuted on asynchronous thread.
            await Task.Run(() =>
            {
                SonyOzDeviceInfo info = ConnectableSingleDisplayDeviceInfos[index];
                // SR1 runs as a single session, so the overlay and camera window use index 0.
                if (info.product_id == "ELF-SR1")
                {
                    if (!SRDisplayXRCorePlugin.Instance.BeginXrRuntimeSingleSession(info))
                    {
                        return; // Fail to connect
                    }
                    IsConnectedMultiSession = false;

                    // Overlay Messenger
                    SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(0);

                    // Register before switching SR Display
                    SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(true, kUnsedIndex);
                }
                else if (info.product_id == "ELF-MN1")
                {
                    if (!SRDisplayXRCorePlugin.Instance.BeginXrRuntimeSingleSession(info))
                    {
                        return; // Fail to connect
                    }
                    // MN1 gets a single session but no camera window registration.
                    IsConnectedMultiSession = false;

                    // It is not target of overlay
                    SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(0);
                }
                else
                {
                    // A multi session is opened only when none is active. An existing one is
                    // reused as it is.
                    if (!IsConnectedMultiSession)
                    {
                        MultiSRDisplayDeviceInfoList = SRDisplayXRCorePlugin.Instance.BeginXrRuntimeMultiSession(ConnectableMultiDisplayDeviceInfos);
                        if (MultiSRDisplayDeviceInfoList == null || MultiSRDisplayDeviceInfoList.Count == 0)
                        {
                            IsConnectedMultiSession = false;
                            return; // Fail to connect
                        }
                        IsConnectedMultiSession = true;
                    }

                    // Get sessionIndex as UsedMultiSessionHandleIndex
                    foreach (var value in MultiSRDisplayDeviceInfoList)
                    {
                        // A device is matched by product_id and serial number. If nothing matches,
                        // UsedMultiSessionHandleIndex keeps its previous value.
                        if (value.info.product_id == info.product_id && value.info.device_serial_number == info.device_serial_number)
                        {
                            UsedMultiSessionHandleIndex = value.sessionIndex;
                            break;
                        }
                    }

                    // Overlay Messenger
                    SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(UsedMultiSessionHandleIndex);

                    // Register after switching SR Display
                    SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(true, UsedMultiSessionHandleIndex);
                }

                // Update RadioButton checked.
                SRDisplayMessenger.Instance.CastRefreshUI();

                // Update tab Items display mode
                UpdateTabItems(SRDisplayTypeMap[ConnectableSingleDisplayDeviceInfos[index].product_id]);

                // Update displayVersion
                UpdateDisplayVersion();
            });

            SRDisplayMessenger.Instance.CastCloseOverlay();
        }

        /// <summary>
        /// Selects which session drives duplicated output. index is a position in the sorted
        /// session list, not a session handle. The camera window moves from the old handle to the
        /// new one in that order.
        /// </summary>
        public void ChangeSelectMultiOutputDisplay(int index)
        {
            // Unregister before switching SR Display
            SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(false, UsedMultiSessionHandleIndex);

            // The list of multi-session devices is in order of index.
            UsedMultiSessionHandleIndex = MultiSRDisplayDeviceInfoList[index].sessionIndex;

            // Update overlay
            SRDisplayMessenger.Instance.CastChangeUsedSessionHandleIndex(UsedMultiSessionHandleIndex);

            // Register after switching SR Display
            SRDisplayXRCorePlugin.Instance.SetShowCameraWindow(true, UsedMultiSessionHandleIndex);

            // Update RadioButton checked.
            SRDisplayMessenger.Instance.CastRefreshUI();

            //Update displayVersion
            UpdateDisplayVersion();
        }
        #endregion

        #region Update TabItems
        /// <summary>
        /// Tab indices used by UpdateTabItems: 0 for SR1, 1 for SR2, 2 for MN1.
        /// </summary>
        public int SelectedTabIndex { get; set; }
        public Visibility SR1TabItemsVisibility { get; private set; }
        public Visibility SR2TabItemsVisibility { get; private set; }
        public Visibility MN1TabItemsVisibility { get; private set; }
        public Visibility NonMN1TabItemsVisibility { get; private set; }

        public bool EnableSR2Item { get; private set; }

        public bool EnableSelectMultiDisplay { get; private set; }

        /// <summary>
        /// Shows exactly one device-specific tab set and selects its tab. NonMN1 items are visible
        /// for SR1 and SR2 only, and SR2-only items are enabled only for SR2. Any type other than
        /// SR1 and MN1 falls to the SR2 layout.
        /// </summary>
        private void UpdateTabItems(SRDisplayType type)
        {
            switch (type)
            {
                case SRDisplayType.SR1:
                    SelectedTabIndex = 0;
                    SR1TabItemsVisibility = Visibility.Visible;
                    SR2TabItemsVisibility = Visibility.Collapsed;
                    MN1TabItemsVisibility = Visibility.Collapsed;
                    NonMN1TabItemsVisibility = Visibility.Visible;

                    EnableSR2Item = false;
                    break;

                case SRDisplayType.MN1:
                    SelectedTabIndex = 2;
                    SR1TabItemsVisibility = Visibility.Collapsed;
                    SR2TabItemsVisibility = Visibility.Collapsed;
                    MN1TabItemsVisibility = Visibility.Visible;
                    NonMN1TabItemsVisibility = Visibility.Collapsed;

                    EnableSR2Item = false;
                    break;

                default: //SRDisplayType.SR2:
                    SelectedTabIndex = 1;
                    SR1TabItemsVisibility = Visibility.Collapsed;
                    SR2TabItemsVisibility = Visibility.Visible;
                    MN1TabItemsVisibility = Visibility.Collapsed;
                    NonMN1TabItemsVisibility = Visibility.Visible;

                    EnableSR2Item = true;
                    break;
            }

            CallPropertyChanged("SelectedTabIndex");
            CallPropertyChanged("SR1TabItemsVisibility");
            CallPropertyChanged("SR2TabItemsVisibility");
            CallPropertyChanged("MN1TabItemsVisibility");
            CallPropertyChanged("NonMN1TabItemsVisibility");
            CallPropertyChanged("EnableSR2Item");
        }
        #endregion

        #region UpdateWindowPosition
        /// <summary>
        /// Moves the window out of the top or bottom quarter of its monitor. This only happens when
        /// the window sits on a listed display whose session reports performance priority. On a
        /// 2160-high monitor at Y=0, a window top of 100 moves to 540, and a top of 1800 moves to
        /// 1620 - 450 = 1170.
        /// </summary>
        private void UpdateWindowPosition()
        {
            Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow);
            if (MonitorInfo.GetWindowCoordinates(window, out System.Windows.Point coordinate, out System.Windows.Point resolution) &&
                IsSRDisplayOverlapping(coordinate) && SRDisplayXRCorePlugin.Instance.GetIsPerformancePriorityInProgress(UsedMultiSessionHandleIndex))
            {
                var windowTop = window.Top;
                if(coordinate.Y < windowTop && windowTop < coordinate.Y + resolution.Y / 4.0f)
                {
                    window.Top = coordinate.Y + resolution.Y / 4.0f;
                }
                else if (coordinate.Y + resolution.Y / 4.0f * 3.0f < windowTop && windowTop < coordinate.Y + resolution.Y)
                {
                    window.Top = coordinate.Y + resolution.Y / 4.0f * 3.0f - HalfHeight;
                }
            }
        }
        #endregion

        #region UpdateScrollBar
        public ScrollBarVisibility ScrollBarVisibility { get; private set; }

        /// <summary>
        /// Chooses between full height (930) and half height (450) with a visible scroll bar. Half
        /// height is used on a listed display in performance priority, or on any other monitor
        /// shorter than 930. A window whose coordinates cannot be read gets full height. Height,
        /// MaxHeight and MinHeight are set to the same value, which pins the height.
        /// </summary>
        public void UpdateScrollBar()
        {
            Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow);
            var large = false;
            if(MonitorInfo.GetWindowCoordinates(window, out System.Windows.Point coordinate, out System.Windows.Point resolution))
            {
                if (IsSRDisplayOverlapping(coordinate))
                {
                    if (SRDisplayXRCorePlugin.Instance.GetIsPerformancePriorityInProgress(UsedMultiSessionHandleIndex))
                    {
                        large = true;
                    }
                }
                else
                {
                    if(resolution.Y < MaxHeight)
                    {
                        large = true;
                    }
                }
            }

            ScrollBarVisibility = large ? System.Windows.Controls.ScrollBarVisibility.Visible : System.Windows.Controls.ScrollBarVisibility.Hidden;
            CallPropertyChanged("ScrollBarVisibility");

            window.Height = large ? HalfHeight : MaxHeight;
            window.MaxHeight = large ? HalfHeight : MaxHeight;
            window.MinHeight = large ? HalfHeight : MaxHeight;

            // Repositioning is handed to _settledTimer so it runs against the new height rather
            // than the old one.
            _settledTimer.RunWhenSettled(() => { UpdateWindowPosition(); });
        }

        /// <summary>
        /// True only when a listed multi-display device's monitor rectangle starts exactly at the
        /// given point. The point is the coordinate reported by MonitorInfo.GetWindowCoordinates.
        /// Partial overlap does not count.
        /// </summary>
        private bool IsSRDisplayOverlapping(System.Windows.Point point)
        {
            foreach (var value in ConnectableMultiDisplayDeviceInfos)
            {
                if (value.target_monitor_rectangle.left == point.X && 
                    value.target_monitor_rectangle.top == point.Y)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region SRDisplayType
        private Dictionary<string, SRDisplayType> SRDisplayTypeMap;

        /// <summary>
        /// Filled in LoadedAsync without the Deviceless entry. ChangeSelectedSingleDisplay indexes
        /// into it directly.
        /// </summary>
        public SonyOzDeviceInfo[] ConnectableSingleDisplayDeviceInfos;

        public SonyOzDeviceInfo[] ConnectableMultiDisplayDeviceInfos;

        /// <summary>
        /// Session handles and device info per display, reordered by
        /// SortMultiSRDisplayDeviceInfoListOnLinkedType.
        /// </summary>
        public List<SRDisplayXRCorePlugin.SRDisplaySessionData> MultiSRDisplayDeviceInfoList;

        /// <summary>
        /// True while the runtime runs a multi session. It decides which index CheckSessionSate
        /// polls and whether a reconnect is needed.
        /// </summary>
        private bool IsConnectedMultiSession;

        private SonyOzMultiDisplayMode _selectedMultiDisplayMode;

        private DispatcherTimer _dispatcherTimer;

        private OutputType _selectedOutputType;

        private LinkedType _selectedLinkedType;

        /// <summary>
        /// Window heights in device-independent pixels for the full and scrolling layouts chosen in
        /// UpdateScrollBar.
        /// </summary>
        private const int MaxHeight = 930;

        private const int HalfHeight = 450;

        private const int kUnsedIndex = 0;

        /// <summary>
        /// Session handle that the camera window, overlay, version text and mode change currently
        /// target.
        /// </summary>
        public int UsedMultiSessionHandleIndex { get; set; }

        public bool IsErrorShutdown { get; private set; }
        public int ConnectedMultiSRDisplayCount { get; private set; }

        public bool IsNotConnectedSR1Only { get; private set; }

        /// <summary>
        /// Defers UpdateWindowPosition after a height change in UpdateScrollBar.
        /// </summary>
        private SettledTimer _settledTimer = new SettledTimer();

        private enum SRDisplayType
        {
            SR1,
            SR2,
            MN1
        }
        #endregion
    }
}
