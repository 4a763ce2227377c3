using System;
using System.Reflection;
using System.Threading;
using GalvoTra.Common;
using LogOMUI;

namespace Tests
{
    /// <summary>
    /// The main window as Launcher starts it, on a window thread of its own, with the data folder
    /// given and the program folder beside the tests (the shipped reference files and schema
    /// scripts). Called inside the application domain of one start: the program keeps its state in
    /// static classes.
    /// </summary>
    internal static class MainWindowThread
    {
        /// <summary>
        /// Runs prepare (if any) on the window's thread, opens the window, runs job with it, closes
        /// it and returns job's result. A modal message box would block the thread: the test fails
        /// after the seconds instead.
        /// </summary>
        public static T Run<T>(string folder, Func<Log4OMMainWindow, T> job, int seconds = 120, Action prepare = null)
        {
            Constants.Log4OMFolder = folder;
            Constants.Log4OMApplicationPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            T result = default(T);
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    prepare?.Invoke();
                    var window = new Log4OMMainWindow(new string[0]);
                    window.Show();
                    result = job(window);
                    window.Close();
                    window.Dispose();
                }
                catch (Exception ex)
                {
                    failure = ex is TargetInvocationException ? ex.InnerException : ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(seconds)))
                throw new TimeoutException("The main window did not finish (a message box?).");
            if (failure != null)
                throw new Exception(failure.ToString());
            return result;
        }
    }
}
