using System;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Globalization;

namespace TagTool
{
  static class Program
  {
    public static Manager Manager { get; set; }

    // these DLLs are packed into the application and will be unpacked into memory at runtime
    static string[] references =
    {
      "UHFReader09CSharp.dll",
      "Basic.dll",
      "EasyPOD.dll",
      "rractive.dll",
      "rractiveLib.dll",
      "ObjectListView.dll"
    };

    private static bool CheckReferences()
    {
      try
      {
        // Any failing DLL aborts the check, so the resolve handler is only registered after all of
        // them loaded.
        foreach (string embedDll in references)
        {
          EmbeddedAssembly.Load(embedDll);
        }
      }
      catch
      {
        return false;
      }

      AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
      return true;
    }

    private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
    {
      return EmbeddedAssembly.Get(args.Name);
    }

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Dbg.Init();
      Dbg.LogLevel = Dbg.Level.Error;

      Dbg.Log(Dbg.Level.Internal, null, null);
      Dbg.Log(Dbg.Level.Internal, null, string.Format("Started {0} V{1}", Application.ProductName, Application.ProductVersion));
      Dbg.Log(Dbg.Level.Internal, null, string.Format("{0} {1}", EmbeddedVersionInformation.Hash, EmbeddedVersionInformation.Package));

      // The invariant culture keeps number and date text the same whatever the Windows locale.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      // "rerun" marks the copy started elevated by this program, which must not restart itself
      // again.
      bool isReRun = (args.Length > 0 && (args[0] == "rerun"));

      // add handlers for additional DLLs so that we can pack them into the EXE
      if (!CheckReferences())
      {
        MessageBox.Show("Could not load required DLLs.\n\nPlease make sure you have enough memory and disk space available.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      MutexHandler mutexHandler = null;

      try
      {
        // Throws when another instance holds the mutex; a rerun is let through because its starter
        // exits right after.
        mutexHandler = new MutexHandler(500);
        // continue only if this application is not already running..
      }
      catch
      {
        if (!isReRun)
        {
          Dbg.Log(Dbg.Level.Info, null, "Application is already running. Exiting...");
          if (!frmMain.ActivateRunningApplication())
            Dbg.Log(Dbg.Level.Info, null, "Could not activate already running application.");
          return;
        }
      }

      // everything loaded and running well, proceed..
      Manager = new Manager();

      // Also fine when mutexHandler is null, which happens for a rerun that found the mutex taken.
      using (mutexHandler) // release mutex handle when process terminates
      {
        try
        {
          if (!isReRun && Manager.Settings.General.RunAsAdmin && !UacHelper.IsProcessElevated)
          {
            ProcessStartInfo start = new ProcessStartInfo(Application.ExecutablePath);
            start.UseShellExecute = true;
            start.Verb = "runas";
            start.Arguments = "rerun";
            try
            {
              Process.Start(start);
            }
            catch (Win32Exception ex)
            {
              // 1223 is the Win32 code for an elevation prompt cancelled by the user; the
              // exception is rethrown either way.
              if (ex.NativeErrorCode == 1223) // The operation was canceled by the user
              {
                MessageBox.Show("You chose to run TagTool without administrative privileges.\n\nPlease note that administrative privileges are neccessary to send keyboard inputs to applications which run with administrative rights (e.g. " + Properties.Resources.RR_NameLong + " Certificate Terminal and " + Properties.Resources.RR_NameLong + " Time Recorder).\n\nTagTool will now be started WITHOUT these privileges. If you want to always run without privileges you can disable the according option in the settings dialog.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
              throw;
            }
            // The elevated copy took over, so this one exits.
            return;
          }
        }
        catch
        {
          // elevated execution rejected by OS.. just carry on
        }

        Dbg.Log(Dbg.Level.Detail, null, "Running as admin : " + UacHelper.IsProcessElevated);

        // Cancelling the wizard ends the application before the main window opens.
        if (Manager.Settings.General.ShowStartupWizard && new frmWizard(Manager).ShowDialog() != DialogResult.OK)
        {
          Application.Exit();
          return;
        }

        Application.Run(new frmMain(Manager));
      }
    }
  }
}
