using System;
using System.Timers;
using System.Collections.Generic;
using GalvoTra.Common;

using GalvoTra.Storage;
using System.Globalization;
using System.Threading;

namespace GalvoTra.BL
{
  public static class ClusterManagement
  {
    #region Delegate class passed to interface
    public delegate void ClusterConnectedHandler( ConnState Status );
    public delegate void ClusterRowHandler( string row );
    #endregion

    #region Event definitions
    public static event ClusterConnectedHandler ClusterConnectedEvent;
    public static event ClusterRowHandler ClusterRowEvent;
    #endregion

    #region Private Declarations
    private static System.Timers.Timer timer;
    private static System.Timers.Timer timerHeartBeat;
    #endregion

    #region Variable Delcarations
    private static TelnetConnection telnet = null;
    public static ConnState connectionStatus;
    public static DateTime LastHeard = DateTime.MaxValue;
    static bool Pinged = false;
    private static bool _LockDisconnect = false; // lock variable to prevent multiple disconnect attempts
    #endregion

    #region Methods

    private static void OnTimedEvent( Object source, ElapsedEventArgs e )
    {
      DispatchLines();
    }
    
    
    /// <summary>
    ///   Connect to the cluster server
    /// </summary>
    /// <param name="serverAddress">server address</param>
    /// <param name="port">port to use</param>
    /// <param name="heartbeat">whether a hearbeat should be sent every minute</param>
    /// <returns>Connection succeeded</returns>
    public static bool Connect( string serverAddress, int port, bool heartbeat )
    {
      try
      {
        // New timers are created on every connect, so timers from an earlier connect stay
        // subscribed unless they were stopped.
        timer = new System.Timers.Timer();
        timer.Interval = 1000;
        timer.Elapsed += OnTimedEvent;

        timerHeartBeat = new System.Timers.Timer();
        timerHeartBeat.Interval = 60000; // 60s
        timerHeartBeat.Elapsed += OnHeartBeat;
        
        connectionStatus = ConnState.Connecting;

        // notify the caller of the change in connection status
        ClusterConnectedEvent?.Invoke( ConnState.Connecting );

        telnet = new TelnetConnection( serverAddress, port );

        if( telnet.IsConnected )
        {
          connectionStatus = ConnState.Connected;
          ClusterConnectedEvent?.Invoke( ConnState.Connected );
          timer.Start();

          if( heartbeat )
          {
            timerHeartBeat.Start();
          }

          return true;
        }
        else
        {
          connectionStatus = ConnState.Disconnected;
          ClusterConnectedEvent?.Invoke( ConnState.Disconnected );
          return false;
        }
      }
      catch (Exception)
      {
        // Any failure during setup goes through Disconnect. The timers already exist at this
        // point, but telnet may still be null.
        Disconnect();
        return false;
      }
    }


    private static void OnHeartBeat( Object source, ElapsedEventArgs e )
    {
      try
      {
        if (!telnet.IsConnected)
        {
          Disconnect();
        }

        // Check the last time there was a message from the server - if longer than the heartbeat time send a keep-alive
        if (DateTime.UtcNow.AddSeconds(Constants.ClusterHeartBeatTimeInSeconds*-1) > LastHeard)
        {
          // This is two-strike logic. The first silent tick sends an empty line and sets Pinged. A
          // second silent tick with Pinged still set drops the link.
          if (!Pinged)
          {
            SendMessage("\r\n");
            Pinged = true;
          }
          else
          {
            // LastHeard is reset so that, after the link is dropped, later ticks can't run the
            // silence check against the old stale time.
            LastHeard = DateTime.MaxValue;
            Disconnect(); // No response to ping, close
          }
        }
        else
        {
          Pinged = false;
        }
      }
      catch (Exception ex)
      {
        LogWriter.Write("Cluster Heartbeat failed: ", ex);
      }
    }


    /// <summary>
    /// log into the node based on the callsign and commands provided 
    /// </summary>
    /// <param name="timeout"></param>
    /// <param name="commands"></param>
    public static void Login(int timeout, List<String> commands)
    {
      try
      {
        LogWriter.Write("Sending Login details to DX Cluster.", LogWriter.Log4OmLogLevel.Info);
        string s = telnet.Read(timeout * 1000);

        // The first read may end before the login prompt arrives. Only one more read is attempted;
        // if the prompt still hasn't come, the login goes ahead anyway.
        if (!s.TrimEnd().EndsWith(LogStrings.ClusterLoginWait))
        {
          LogWriter.Write("More to come - s = " + s.TrimEnd(), LogWriter.Log4OmLogLevel.Warn);
          s = telnet.Read(timeout * 1000);
        }

        string[] login = s.Split(new string[] { LogStrings.ClusterSep }, StringSplitOptions.None);

        foreach (var x in login)
        {
          if (!string.IsNullOrEmpty((x.Replace(LogStrings.ClusterCtrlG, string.Empty).Replace(LogStrings.ClusterCtrlM, string.Empty)).Trim()))
          {
            string msg = x.ToString().Replace(LogStrings.ClusterCtrlG, string.Empty).Replace(LogStrings.ClusterCtrlM, string.Empty).Trim();
            ClusterRowEvent?.Invoke( msg );
          }
        }

        // Then send 
        if (commands.Count > 0)
        {
          foreach (string cmd in commands)
          {
            // A command starting with the sleep keyword, in any case, is not sent; it only pauses
            // the login for one second. Every other command is followed by a 300 ms pause so the
            // node can process it.
            if (cmd.ToUpper().StartsWith(LogStrings.ClusterCmdSleep))
            {
              Thread.Sleep(1000);
            }
            else
            {
              SendMessage(cmd);
              Thread.Sleep(300);
            }
          }

        }

        LogWriter.Write("Login sent.", LogWriter.Log4OmLogLevel.Info);
      }
      catch (Exception ex)
      {
        LogWriter.Write("Telnet: Unable to log in to Cluster" , ex);
        // Clean up if there's a connection
        Disconnect();
        // The exception is rethrown after clean-up so the caller still sees that the login failed.
        throw;
      }
    }


    /// <summary>
    /// Gets an update from the Cluster
    /// </summary>
    private static void DispatchLines()
    {
      try
      {
        // The timer is stopped while dispatching so a slow read can't overlap with the next tick.
        // Every path that should keep polling must call Start again.
        timer.Stop();

        // The return leaves the timer stopped, so polling ends for good.
        if( connectionStatus == ConnState.Disconnected )
        {
          return;
        }

        if( !telnet.IsConnected )
        {
          ClusterConnectedEvent?.Invoke( ConnState.Disconnected );
          return;
        }

        string s = telnet.Read();

        // Test for null string indicating no data from cluster - must check for disconnecting
        if( string.IsNullOrEmpty( s ) )
        {
		  	// An empty read while in the Disconnecting state completes the close. The timer is not
		  	// restarted here.
		  	if (connectionStatus == ConnState.Disconnecting)
      		{ 		
        		try // if closing may cause error as no data to read
          			{
          			  telnet.Disconnect();
                      ClusterConnectedEvent?.Invoke(ConnState.Disconnected);       
                    }
                catch
                {
                    ClusterConnectedEvent?.Invoke(ConnState.Disconnected);
                }
      		}  
	   	    else
     	    {
            timer.Start();
            }
          return;
        }

        string[] batch = s.Split( new string[] { LogStrings.ClusterSep }, StringSplitOptions.None );

        foreach (var x in batch)
        {
          if( !string.IsNullOrEmpty( ( x.Replace( LogStrings.ClusterCtrlG, string.Empty ).Replace( LogStrings.ClusterCtrlM, string.Empty ) ).Trim() ) )
          {
            string msg = x.ToString().Replace( LogStrings.ClusterCtrlG, string.Empty ).Replace(LogStrings.ClusterCtrlM, string.Empty).Trim();
            ClusterRowEvent?.Invoke(msg);
          }
        }

        timer.Start();
      }
      catch (Exception ex)
      {
        LogWriter.Write( "Dispatch of Cluster lines failed: ", ex );
        timer.Start();
      }
    }

    /// <summary>
    /// Disconnect from the Cluster Node
    /// </summary>
    public static void Disconnect()
    {
      // This guard stops re-entry from the heartbeat, login failure and connect failure paths. It
      // is a plain bool with no lock, so two timer threads could both get past it at once.
      if( _LockDisconnect )
      {
        return; // if already disconnecting just return
      }
      else
      {
        _LockDisconnect = true; // lock
      }

      LogWriter.Write( "Disconnecting from Cluster host", LogWriter.Log4OmLogLevel.Info );

      try
      {
        timer.Stop();
        timerHeartBeat.Stop();

        if( telnet.IsConnected )
        {
          LogWriter.Write( "Cluster Connected", LogWriter.Log4OmLogLevel.Debug );

          // Pinged still being set means the keep-alive went unanswered. The link is reported as
          // force-disconnected without sending the bye command or waiting for the host.
          if( Pinged )
          {
            LogWriter.Write( "Ping not answered", LogWriter.Log4OmLogLevel.Warn );
            ClusterConnectedEvent?.Invoke( ConnState.ForceDisconnected);
            telnet.Disconnect();
          }
          else
          {
            LogWriter.Write( "Pinged answered", LogWriter.Log4OmLogLevel.Debug );
            // The bye is sent and then the thread waits two seconds so the host's closing text can
            // arrive before the socket is closed. Disconnecting is raised in between.
            telnet.WriteLine( LogStrings.DebugBye );

            ClusterConnectedEvent?.Invoke( ConnState.Disconnecting);

            // Wait while the Bye and final text from host is processed and waste data discarded 
            Thread.Sleep( 2000 );
            telnet.Disconnect();
            ClusterConnectedEvent?.Invoke( ConnState.Disconnected);
          }
        }
        else
        {
          LogWriter.Write( "Assuming disconnection from remote server", LogWriter.Log4OmLogLevel.Debug );
          ClusterConnectedEvent?.Invoke( ConnState.ForceDisconnected);
        }

        return;
      }
      catch (Exception ex)
      {
        LogWriter.Write( "Error while closing the telnet connection", ex );
        ClusterConnectedEvent?.Invoke( ConnState.ForceDisconnected);
        return;
      }
      finally
      {
        // The flag is cleared in finally, so a failed close doesn't block later disconnect
        // attempts.
        _LockDisconnect = false; // unlock
      }
    }

    /// <summary>
    ///   Sends a message to the server and dispatches the answer
    /// </summary>
    ///<param name="command">command string</param>
    public static void SendMessage( string command )
    {
      try
      {
        // Writes made while not connected are dropped silently. When a write succeeds, the sent
        // text is echoed to listeners with a "> " prefix.
        if( telnet.IsConnected )
        {
          telnet.WriteLine( command );
          ClusterRowEvent?.Invoke( "> " + command );
        }
      }
      catch (Exception e)
      {
        LogWriter.Write( "Error while sending the message " + command, e );
      }
    }

    /// <summary>
    ///   Sends a spot message to the server, pads and sends back the result
    /// </summary>
    ///<param name="callsign">Callsign of DX Station</param>
    ///<param name="freq">Frequency</param>
    ///<param name="note">Text from user</param>
    public static string SendSpot( string callsign, string freq, string note )
    {
      try
      {
        // Both the connection state and an empty callsign or frequency return a resource-string
        // message. An empty return value means the spot was sent. Note must not be null, because
        // Trim is called on it.
        if( connectionStatus != ConnState.Connected )
        {
          return Storage.Storage.TheResourceStrings.GetString("Not_connected");
        }

        if( string.IsNullOrEmpty( callsign ) || string.IsNullOrEmpty( freq ) )
        {
          return Storage.Storage.TheResourceStrings.GetString("Empty_callsign");
        }

        SendMessage(LogStrings.ClusterCmdDx + callsign.Trim() + LogStrings.ClusterSpace + freq + LogStrings.ClusterSpace + note.Trim());
        return string.Empty;
      }
      catch (Exception e)
      {
        LogWriter.Write("Error while sending spot " + callsign, e);
        return e.Message;
      }
    }

    /// <summary>
    ///   Sends a simulated spot message to the server, pads and sends back the result
    /// </summary>
    ///<param name="callsign">Callsign of DX Station</param>
    ///<param name="freq">Frequency</param>
    ///<param name="note">Text from user</param>
    public static string SendSimulatedSpot( string callsign, string freq, string note, string spotterCall )
    {
      try
      {
        if( connectionStatus != ConnState.Connected )
        {
          return Storage.Storage.TheResourceStrings.GetString("Not_connected");
        }

        if( string.IsNullOrEmpty( callsign ) || string.IsNullOrEmpty( freq ) )
        {
          return Storage.Storage.TheResourceStrings.GetString("Empty_callsign");
        }

        if( string.IsNullOrEmpty( spotterCall ) )
        {
          spotterCall = Storage.Storage.TheUserConfiguration.Station_callsign;
        }

        // Commas are swapped for a dot and parsed with the invariant culture, so
        // "14025,5" and "14025.5" both parse the same way. The result is formatted with two
        // decimals and written back with a comma, giving "14025,50".
        decimal receivedFrequency = decimal.Parse( freq.Replace( ",", "." ), CultureInfo.InvariantCulture );
        freq = receivedFrequency.ToString( "f2" ).Replace( CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "," );

        // This builds a line in the layout of a received spot and raises it only locally; nothing
        // is written to the server. Spotter plus dash is padded to 11 characters, the callsign to
        // 13 and the note to 28, followed by the UTC time as day, month, hours and minutes with a
        // trailing "z".
        ClusterRowEvent?.Invoke("DX de " + (spotterCall + LogStrings.ClusterDash).PadRight(11, ' ') + freq + "  " + callsign.Trim().PadRight(13, ' ') + " " + note.PadRight(28, ' ') + DateTime.UtcNow.ToString("ddMMM HHmm") + "z" );
        return string.Empty;
      }
      catch (Exception e)
      {
        LogWriter.Write("Error while sending spot " + callsign, e);
        return e.Message;
      }
    }
    #endregion
  }
}
