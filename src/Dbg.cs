using System;
using System.IO;
using System.Windows.Forms;

namespace TagTool
{
  public static class Dbg
  {
    // debug output level
    public enum Level
    {
      None,
      Internal,
      Error,
      Warning,
      Info,
      Detail
    };

    // file to log in 
    public static string LogPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
    /// <summary>
    /// The log path is fixed when the class is first used, so changing LogPath later does not move
    /// LogFile.
    /// </summary>
    public static string LogFile = System.IO.Path.Combine(LogPath, "TagTool.log");
    private static long m_LogSize;

    // hardware access status flags
    public enum Status
    {
      Ready,
      Success,
      Error
    };
    public static Status LogStatus = Status.Ready;

    // log level
    private static Level m_LogLevel = Level.None;
    private static bool m_LogLevelSet = false;

    // set the log level
    public static Level LogLevel
    {
      get
      {
        return m_LogLevel;
      }

      set
      {
        // The "disabled" line is written before the level is changed, so it still passes the
        // filter.
        if (m_LogLevel != value)
        {
          // Until LogLevel has been set once, Log ignores every call, so nothing appears in the
          // file before that point.
          if ((m_LogLevel != Level.None) && (value == Level.None))
          {
            // log the logging end
            Dbg.Log(Level.Internal, null, string.Format("Logging disabled"));
          }

          m_LogLevel = value;

          // log one linefeed to make this lovel change more visible
          Dbg.Log(Level.Internal, null, null);

          // This runs after the new level is stored, so the line is written unless the new level
          // is None.
          Dbg.Log(Level.Internal, null, string.Format("Log level: " + value.ToString()));
        }

        m_LogLevelSet = true;
      }
    }

    // file size
    public static long LogSize
    {
      get
      {
        return (m_LogSize);
      }
    }

    // initialize (set / calculate) log file size
    public static void Init()
    {
      if (File.Exists(LogFile))
      {
        FileInfo fileInfo = new FileInfo(LogFile);
        m_LogSize = fileInfo.Length;
      }
      else
      {
        m_LogSize = 0;
      }
    }

    // writes a string to a file if file opens OK, and 
    // returns true if default error handling should be done
    public static bool Log(Level level, object sender, string message, Exception exception = null)
    {
      // output log file only if log level is activated
      if ((level <= m_LogLevel) && (m_LogLevelSet))
      {
        try
        {
          // create? -> at first access
          if (File.Exists(LogFile) == false)
          {
            // The file is created before the nested Log call. That call therefore sees the file as
            // existing and does not recurse again.
            File.WriteAllText(LogFile, Application.ProductName + " Debug Log" + System.Environment.NewLine + System.Environment.NewLine);
            Dbg.Log(Level.Internal, null, string.Format("Log file created with level {0}, {1} V{2}", m_LogLevel.ToString(), Application.ProductName, Application.ProductVersion));
          }

          // only add text for a real text line, NOT for logging empty lines
          if ((message != null) || (exception != null))
          {
            String senderName = "";

            // give the sending method a better name
            if (sender != null)
            {
              senderName = sender.GetType().Name;
              // The instance text is appended only when ToString is overridden to differ from the
              // type name.
              if (senderName != sender.ToString())
              {
                senderName += string.Format(" ({0})", sender.ToString());  // base:GetType()
              }
            }
            else
            {
              senderName = Application.ProductName;  // get an idea about the log source
            }

            // add logging line for everything else
            string log = string.Format("{0}\t{1,-8}\t{2,-30}\t{3}\t{4}",
              DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
              level.ToString().ToUpper(),
              senderName,
              message != null ? message : "",
              exception != null ? exception.Message : "");
            File.AppendAllText(LogFile, log + System.Environment.NewLine);
          }
          else
          {
            // print a simple empty line
            File.AppendAllText(LogFile, System.Environment.NewLine);
          }

          // update size a little late so we store it without the linefeed
          FileInfo fileInfo = new FileInfo(LogFile);
          // The size is re-read from disk after each write, so LogSize includes the line just
          // written.
          m_LogSize = fileInfo.Length;
        }
        catch (Exception)
        {
          // A failed write never throws to the caller. It only sets LogStatus to Error, which
          // stays set until something resets it.
          LogStatus = Status.Error;
        }
      }

      // messages above level < Error will only be output if Dbg is switched on -> don't close/exit
      return false;
    }
  }
}
