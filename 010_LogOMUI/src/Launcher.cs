/*
 * Warns when other processes share this program's name and lets the user cancel, then sets visual
 * styles and the UI culture from saved settings. It then checks every command-line argument, stops
 * on the first one that fails, and finally records the executable's product version and runs the
 * main window with the same arguments.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

internal static class Launcher
{
    [STAThread]
    private static void Main(string[] args)
    {
        // The result includes the current process, so a length above 1 means at least one other
        // instance is running.
        Process[] runningInstances = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
        if (runningInstances.Length > 1)
        {
            string instanceList = string.Empty;
            foreach (Process instance in runningInstances)
            {
                string startTime;
                // StartTime can throw for a process that has exited or cannot be read, so its time
                // is left empty instead.
                try
                {
                    startTime = instance.StartTime.ToString();
                }
                catch (InvalidOperationException)
                {
                    startTime = string.Empty;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    startTime = string.Empty;
                }

                instanceList = instanceList + instance.ProcessName + StringTable.Get(1076329903) + startTime + StringTable.Get(1076345418);
            }

            // Any result but OK, including closing the box, ends Main before any setup.
            if (MessageBox.Show(StringTable.Get(1076329882) + instanceList, StringTable.Get(1076329828), MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) != DialogResult.OK)
            {
                return;
            }
        }

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        try
        {
            // An invalid culture name makes CultureInfo throw, so a fixed fallback culture is set
            // and a warning shown.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LogOMUI.Properties.Settings.Default.Culture);
        }
        catch
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(StringTable.Get(1076329817));
            MessageBox.Show(StringTable.Get(1076329805), StringTable.Get(1076345430), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        for (int index = 0; index < args.Length; index++)
        {
            // Upper-casing and trimming make the substring checks below ignore case and outer
            // spaces.
            string argument = args[index].ToUpper().Trim();

            if (argument.Contains(StringTable.Get(1076329779)))
            {
                MessageBox.Show(StringTable.Get(1076329766), StringTable.Get(1076329779), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // An argument passes only if it contains at least one of these four texts.
            if (!argument.Contains(StringTable.Get(1076310804))
                && !argument.Contains(StringTable.Get(1076313987))
                && !argument.Contains(StringTable.Get(1076313971))
                && !argument.Contains(StringTable.Get(1076313951)))
            {
                MessageBox.Show(StringTable.Get(1076329766), StringTable.Get(1076329583), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
        }

        try
        {
            GalvoTra.Common.Constants.ProgramVersion = FileVersionInfo.GetVersionInfo(Application.ExecutablePath).ProductVersion;
            Application.Run(new LogOMUI.Log4OMMainWindow(args));
        }
        catch (Exception ex)
        {
            // A null InnerException adds nothing after the message.
            MessageBox.Show(ex.Message + StringTable.Get(1076345418) + ex.InnerException?.ToString(), StringTable.Get(1076329554), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
