/*
 * Entry point that either runs one-shot setup commands chosen by command-line switches or runs as
 * the barcode add-in's UI instance. The switches register or unregister the COM server, subscribe
 * or unsubscribe QuickBooks menu and data events, or clear the application's registry key, and
 * each of them turns the UI run off. Without such a switch, it prepares the QuickBooks event
 * object and starts COM. It then finds the company record in the item database and hooks the menu
 * and data event handlers. Finally it watches for QuickBooks to exit on a background thread and
 * runs a message loop until the keeper form closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

// Required to subscribe or unsubscribe to QBE events
// Use unchanged - DO NOT REMOVE
using Subscription_Framework;

// Required for Event Handling
// Use unchanged - DO NOT REMOVE
using COMEventHandler;

namespace ZenteTro
{
	internal static class Program
	{
        // Use unchanged - DO NOT REMOVE
		#region Core Handlers - DO NOT TOUCH

        private const string MIDIProcessFileName = "LordaVex.exe";

		/// <summary>
		/// Set once setupQBEventObject has passed the SDK version to the event handler and never
		/// cleared, so later calls do nothing.
		/// </summary>
		static private bool bSetupHandler = false;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
		    try
		    {
		        // Installed first so that any later failure on another thread or on the UI thread
		        // is at least shown in a message box.
		        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
		        System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                Session_Framework.VistaTools vista = Session_Framework.VistaTools.getInstance();

                // Every administrative switch clears bRunAsUIInstance; only -embedding and unknown
                // arguments leave the UI run on.
                bool bRunAsUIInstance = true;
                bool runSilent = false, setupAct = false;

				// -silent and -setup are read only when there are at least two arguments, and only
				// from the first two: "-subscribe -silent" suppresses the messages, while a lone
				// "-silent" is ignored.
				if (args.Length > 1)
				{
					if((args[0] == "-silent" || args[1] == "-silent"))
						runSilent = true;
					if((args[0] == "-setup" || args[1] == "-setup"))
						setupAct = true;
				}

				// examine the command-line arguments
				for(int index = 0; index < args.Length; index++)
				{
					// Every argument is handled in order, so several switches can run in one call.
					switch(args[index])
					{
						// Unlike the other switches this leaves the UI run on, so Main goes on to
						// the UI block after embeddingOp.
						case "-embedding":
							
							// RUNNING AS AN OUT-OF-PROCESS SERVER
							COMEventHandler.HandleQBEvent.embeddingOp(runSilent);
							break;
						case "-regserver":	// Fall Through
						case "/regserver":
							bRunAsUIInstance = false;
                            // When vistaModeCheck returns true, registration is skipped and the
                            // exit code keeps its default; otherwise it ends as 10 after
                            // regserverOp.
                            if (vista.vistaModeCheck(true, args))
                                break;

							COMEventHandler.HandleQBEvent.regserverOp(runSilent);
                            Environment.ExitCode = 10;
                        
							break;

						case "-unregserver":	// Fall Through
						case "/unregserver":
							bRunAsUIInstance = false;
                            // Unregistering sets no exit code.
                            if (!vista.vistaModeCheck(true, args))
                            {
                                COMEventHandler.HandleQBEvent.unregserverOp(runSilent);
                            }
                
							break;
						case "-subscribe":
							bRunAsUIInstance = false;
							if(!vista.vistaModeCheck(false, args))
							{
								// Menu subscriptions are made before data subscriptions; an
								// exception in either reaches the outer catch, so exit code 10 is
								// set only when both succeed and any message box has been closed.
								subscribeMenuItems();
								subscribeDataEvents();

                                if (!runSilent)
                                {
                                    if (vista.isVista())
                                        MessageBox.Show("The Midi barcode reader was successfully registered with QuickBooks.\n" +
                                                        "IMPORTANT: Follow these steps to complete the setup.\n" +
                                                        "1. Run QuickBooks As Administrator ONCE - right click the QuickBooks icon and select \"Run As Administrator\". \n"+
                                                        "2. Restart QuickBooks as normal.\n" +
                                                        "3. Restart Midi, connect to QuickBooks and update.\n" +
                                                        "4. Connect your barcode reader.\n" +
                                                        "5. Open a QuickBooks transaction and select the menu: File > Midi > Initialize Barcode Reader.\n" +
                                                        "For further assistance with the setup process click on the link in connection screen, or contact support.");
                                    else
                                        MessageBox.Show("The Midi barcode reader was successfully registered with QuickBooks.");
                                }
                                Environment.ExitCode = 10;
							}
                            
							break;
						case "-unsubscribe":
							bRunAsUIInstance = false;
							if(!vista.vistaModeCheck(false, args))
							{
								// The version info is set on the event object before the
								// subscription managers run.
								setupQBEventObject();

								Subscription_Framework.Menu.MenuSubscriptionManager menuMgr
									= new Subscription_Framework.Menu.MenuSubscriptionManager(
									Session_Framework.Defaults.SUBSCRIBER_ID, Session_Framework.Defaults.CLASS_ID);
								// Uses the same SUBSCRIBER_ID and CLASS_ID as subscribeMenuItems
								// and subscribeDataEvents, so it removes what -subscribe added.
								menuMgr.deleteMenuSubscriptions();

								Subscription_Framework.Data.DataSubscriptionManager dataMgr
									= new Subscription_Framework.Data.DataSubscriptionManager(
									Session_Framework.Defaults.SUBSCRIBER_ID, Session_Framework.Defaults.CLASS_ID);
								dataMgr.deleteDataSubscriptions();

                                if (!runSilent)
                                {
                                    if (vista.isVista())
                                        MessageBox.Show("The Midi barcode reader was successfully registered with QuickBooks.\n" +
                                                        "IMPORTANT: Follow these steps to complete the setup.\n" +
                                                        "1. Run QuickBooks As Administrator ONCE - right click the QuickBooks icon and select \"Run As Administrator\". \n" +
                                                        "2. Restart QuickBooks as normal.\n" +
                                                        "3. Restart Midi, connect to QuickBooks and update.\n" +
                                                        "4. Connect your barcode reader.\n" +
                                                        "5. Open a QuickBooks transaction and select the menu: File > Midi > Initialize Barcode Reader.\n" +
                                                        "For further assistance with the setup process click on the link in connection screen, or contact support.");
                                    else
                                        MessageBox.Show("The Midi barcode reader was successfully unregistered from QuickBooks. Quickbooks must now be restarted!");
                                }
							}
							break;
                        case "-clearregistry":
                            bRunAsUIInstance = false;
                            if (!vista.vistaModeCheck(false, args))
                            {

                                // The key is removed after the event object is set up; with false,
                                // DeleteSubKeyTree does not throw when the key is missing.
                                setupQBEventObject();

                                // Remove the subkey of this application from CURRENT_USER\Software\WelteviaOffice\Midi
                                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\WelteviaOffice\\Midi", false);

                                if (!runSilent)
                                    MessageBox.Show("Registry data has been removed");
                            }
                            break;
						// This also covers -silent and -setup, already read above.
						default: // ignore other args
							break;
					} // switch
				}	// loop reading cmd line args

				// The UI starts only when no switch cleared the flag and vistaModeCheck returns
				// false.
				if (bRunAsUIInstance && !vista.vistaModeCheck(false, args))
				{
                    setupQBEventObject();

					// RUNNING AS A NON-SERVER
					COMEventHandler.HandleQBEvent.StartCOM();

					// Visual-style and text-rendering settings must come before the first window
					// is created; SetCompatibleTextRenderingDefault throws once one exists.
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					ConnectToMidi("");

                    // QuickBooks menu and data events both go to the one GlobalQBEventHandler
                    // instance.
                    COMEventHandler.InformManager.SubscribeToQBUIExtensionEvents(new QBExtensionEventHandler(GlobalQBEventHandler.SingletonInstance.HandleMenuEvents));
                    COMEventHandler.InformManager.SubscribeToQBDataEvents(new QBDataEventHandler(GlobalQBEventHandler.SingletonInstance.HandleDataEvents));
                    // A background thread does not keep the process alive once Application.Run
                    // returns.
                    new Thread(HookToQuickBooksProcess) { IsBackground = true }.Start();
                    
                    // Blocks until the keeper form closes or HookToQuickBooksProcess calls
                    // Application.Exit.
                    Application.Run(new LandeTo.UIThreadKeeperForm());

					COMEventHandler.HandleQBEvent.StopCOM();

					Session_Framework.Logger.getInstance().logInfo("Application is closing normally");
				}
			}
			catch(Exception ex)
			{
                // Any failure in setup or in the UI run is logged as critical and shown, and Main
                // then returns.
                Session_Framework.Logger logger = Session_Framework.Logger.getInstance();
                logger.logCritical("Program.Main", ex.Message);
				logger.logCritical("Program.Main", "Application Terminating");
				MessageBox.Show( "An error requires the application to close:\n" +
								 "Logging File: " + Session_Framework.Logger.getInstance().LogLevel + "\n" +
								 "Log File: " + logger.LogFile + "\n" +
								 "Exception Caught: \n   " + ex.Message);
			} // catch
		}

        /// <summary>
        /// Takes one snapshot of running processes and waits, in turn, on each whose name starts
        /// with "qbw" in any case; when one exits it closes the forms, stops COM and exits the
        /// message loop. If none is running at that moment the thread ends without watching
        /// anything, and any exception ends it silently.
        /// </summary>
        private static void HookToQuickBooksProcess()
        {
            try
            {

                Process[] processes = Process.GetProcesses();
                for (int i = 0; i < processes.Length; ++i)
                {
                    Process p = processes[i];
                    if (p.ProcessName.ToLower().StartsWith("qbw"))
                    {
                        p.WaitForExit();
                        // Closing from the last index works because a closed form leaves
                        // OpenForms, and the loop runs until none is left.
                        while (Application.OpenForms.Count > 0)
                            Application.OpenForms[Application.OpenForms.Count - 1].Close();
                        COMEventHandler.HandleQBEvent.StopCOM();
                        Session_Framework.Logger.getInstance().logInfo("Application is closing normally");
                        Application.Exit();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// The body runs once per process; -unsubscribe, -clearregistry and the UI run all call it.
		/// </summary>
		private static void setupQBEventObject()
		{
			// Don't repopulate this unless we need to...
			if (!bSetupHandler)
			{
				Session_Framework.SessionManager sessionMgr
					= Session_Framework.SessionManager.getInstance();

				// Passes the SDK major and minor version reported by the session manager to the
				// event handler.
				COMEventHandler.HandleQBEvent.setVersionInfo(sessionMgr.QBsdkMajorVersion,
					sessionMgr.QBsdkMinorVersion);
				bSetupHandler = true;
			}
		}
		#endregion

		#region Event Subscription
		public static void subscribeMenuItems()
		{
			// clear any old menu entries
			try
			{
				// Old menu subscriptions are deleted first and any error is ignored, so a
				// first-time subscription still goes ahead.
				Subscription_Framework.Menu.MenuSubscriptionManager deleteMgr
                    = new Subscription_Framework.Menu.MenuSubscriptionManager(Session_Framework.Defaults.SUBSCRIBER_ID,
					Session_Framework.Defaults.CLASS_ID);
				deleteMgr.deleteMenuSubscriptions();

			}
			catch
			{
			} // catch

			Subscription_Framework.Menu.MenuSubscriptionManager menuMgr
				= new Subscription_Framework.Menu.MenuSubscriptionManager(Session_Framework.Defaults.SUBSCRIBER_ID,
				Session_Framework.Defaults.CLASS_ID);

			Subscription_Framework.Menu.MenuItemType[] menuItemArray = null;	// add menus
            Subscription_Framework.Menu.SubMenuType subMenu = null;	// add menus	
			Subscription_Framework.Menu.MenuItemType menuItem = null;
			
            QBMenuBuilder midiMenu = new QBMenuBuilder();
            // One menu entry per drop-down item of the menu QBMenuBuilder builds, in the same
            // order.
            menuItemArray = new Subscription_Framework.Menu.MenuItemType[midiMenu.WelteviaOfficeMenu.DropDownItems.Count];

			for (int i = 0; i < midiMenu.WelteviaOfficeMenu.DropDownItems.Count; i++)
			{
                // The ID comes from the caption's hash, made non-negative by Math.Abs, so two
                // items with the same caption get the same ID.
                menuItemArray[i] = new Subscription_Framework.Menu.MenuItemType(midiMenu.WelteviaOfficeMenu.DropDownItems[i].Text,
                    Math.Abs(midiMenu.WelteviaOfficeMenu.DropDownItems[i].Text.GetHashCode()).ToString());
                // Condition arrays are empty rather than null, on every entry and on the submenu.
                menuItemArray[i].VisibleIf = new Interop.QBFC8.ENVisibleIf[0];
                menuItemArray[i].VisibleIfNot = new Interop.QBFC8.ENVisibleIfNot[0];
                menuItemArray[i].EnabledIf = new Interop.QBFC8.ENEnabledIf[0];
                menuItemArray[i].EnabledIfNot = new Interop.QBFC8.ENEnabledIfNot[0];
			} // for i


            subMenu = new Subscription_Framework.Menu.SubMenuType(menuItemArray);
            subMenu.VisibleIf = new Interop.QBFC8.ENVisibleIf[0];
            subMenu.VisibleIfNot = new Interop.QBFC8.ENVisibleIfNot[0];
            subMenu.EnabledIf = new Interop.QBFC8.ENEnabledIf[0];
            subMenu.EnabledIfNot = new Interop.QBFC8.ENEnabledIfNot[0];
			// The entries go under QuickBooks' File menu as one submenu; nothing is sent until
			// subscribe.
			menuMgr.addMenuItem(Interop.QBFC8.ENAddToMenu.amFile, subMenu);

			menuMgr.subscribe();
		} // subscribeMenuItems()

		public static void subscribeDataEvents()
		{
			// clear any old data subscriptions
			Subscription_Framework.Data.DataSubscriptionManager dataMgr
				= new Subscription_Framework.Data.DataSubscriptionManager(Session_Framework.Defaults.SUBSCRIBER_ID,
				Session_Framework.Defaults.CLASS_ID);

			try
			{
				dataMgr.deleteDataSubscriptions();
			}
			catch
			{
			} // catch

			// Events are delivered only while the application is running, lost events are not
			// tracked, and changes this application makes itself are delivered too.
			dataMgr.DeliveryPolicy	= Interop.QBFC8.ENDeliveryPolicy.dpDeliverOnlyIfRunning;
			dataMgr.TrackLostEvents = Interop.QBFC8.ENTrackLostEvents.tleNone;
			dataMgr.DeliveryOwnEvents = true;

			Interop.QBFC8.ENListEventType[] topLevelListEvents =
				new Interop.QBFC8.ENListEventType[]{
													   Interop.QBFC8.ENListEventType.letDiscountItem,
													   Interop.QBFC8.ENListEventType.letInventoryItem,
													   Interop.QBFC8.ENListEventType.letInventoryAssemblyItem,
													   Interop.QBFC8.ENListEventType.letNonInventoryItem,
													   Interop.QBFC8.ENListEventType.letOtherChargeItem,
													   Interop.QBFC8.ENListEventType.letPaymentItem,
													   Interop.QBFC8.ENListEventType.letPaymentMethod,
													   Interop.QBFC8.ENListEventType.letPayrollItemWage,
													   Interop.QBFC8.ENListEventType.letServiceItem,
													   Interop.QBFC8.ENListEventType.letSubtotalItem
				};

			// No element is assigned, so the single operation is the enum's default value.
			Interop.QBFC8.ENListEventOperation[] topLevelListEventsOps = new Interop.QBFC8.ENListEventOperation[1];

			dataMgr.addDataListSubscription(topLevelListEvents, topLevelListEventsOps);

			dataMgr.subscribe();
		} // subscribeDataEvents()

		public static void subscribeUiEvents()
		{
		} // subscribeUiEvents()
		#endregion

		#region External Calls
		/// <summary>
		/// Finds the company file (companyFilePath, or the one open in QuickBooks when empty) in the Midi
		/// database and keeps its CompanyID for the item lookups. Without the database the add-in
		/// still runs; the failure is logged.
		/// </summary>
		internal static void ConnectToMidi(string companyFilePath)
		{
			try
			{
				string companyFile = companyFilePath == "" ? Session_Framework.SessionManager.getInstance().QBCompanyFile : companyFilePath;
				// On failure CompanyFileMidiID keeps its previous value.
				GlobalQBEventHandler.SingletonInstance.CompanyFileMidiID = new LandeTo.MidiDAL.ItemDAL().LoadCompanyFileMIDIID(companyFile);
			}
			catch (Exception ex)
			{
				Session_Framework.Logger.getInstance().logCritical("Program.ConnectToMidi", ex.Message);
			}
		} // ConnectToMidi()
		#endregion

		#region Error Handling
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only the message is shown; this handler does not stop the runtime from ending the
            // process after an unhandled exception.
            MessageBox.Show(((Exception)e.ExceptionObject).Message);
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // Exceptions from the UI thread land here, and the message loop keeps running after
            // the box is closed.
            MessageBox.Show(e.Exception.Message);
        }
		#endregion
		private static string GetLicenseDirectoryPath()
		{
		    return Application.CommonAppDataPath;
		}


        private static void ValidateLicensingLP()
        {
            clsProtectCS.SetDllPathLP(Path.Combine(Application.StartupPath, "Cli_LP.dll"));
            clsProtectCS.SetModeLP((1));
            string mPath = GetLicenseDirectoryPath();
            string licPath = Path.Combine(mPath, "lp.lic");
            clsProtectCS.SetLicenseFilePathLP(licPath);
            string keyPath = Path.Combine(mPath, "lp.key");
            clsProtectCS.SetKeyFilePathLP(keyPath);
            clsProtectCS.SetMessagesFileName(""); // Use default messages.xml
            //Activation service URL
            clsProtectCS.SetActivationServiceURL("http://licensing.example/lps");
            clsProtectCS.SetProductVersionIdLP(1);
            //trial period - 30 days
            clsProtectCS.SetTrialDaysLP(30);

            clsProtectCS.ActivateWithTrialDialogsLP("Midi v2.0", 30, "Software license activation for Weltevia Midi");

            if (clsProtectCS.LPIsActivated() == 0)
            {
                if (clsProtectCS.LPIsExpired(30) == 1)
                {
                    //Case trial loaded but expired
                    MessageBox.Show("Trial period expired. Please activate application.",
                                    "Midi Barcode Scanner", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    //Stop application
                    clsProtectCS.LPEndApplication();
                }
                else
                {
                    //Display here for how many day trial is left
                    int days_left = clsProtectCS.GetDaysLeftLP(30);
                    MessageBox.Show("This copy will expire in " + days_left.ToString() + " days. Continue working in trial mode.",
                                    "Midi Barcode Scanner", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
	}	// class Program

}	// namespace ZenteTro
