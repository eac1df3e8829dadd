using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TagTool
{
  /// <summary>
  /// Turns a template with {{name}} placeholders into literal text and variable parts, then fills
  /// the variables from a settings object.
  /// </summary>
  public class DataFormat
  {
    protected DataBit[] m_DataBits;

    public string FormatString { get; set; }

    public DataFormat()
    {
    }

    public DataFormat(string format)
    {
      FormatString = format;
      Parse();
    }

    public void Parse()
    {
      // A name may hold word characters, spaces, dots and colons, so a dotted path such as
      // {{Participant.Bib}} is one variable.
      Regex regExVariables = new Regex(@"{{(?<varname>[\w \.:]+)}}", RegexOptions.Compiled);
      MatchCollection matches = regExVariables.Matches(FormatString);

      // Start of the text not yet consumed; text between two matches becomes a DataString, e.g. "a
      // {{x}} b" gives "a ", x, " b".
      int position = 0;
      List<DataBit> dataBits = new List<DataBit>();
      foreach (Match match in matches)
      {
        // plain text in front of the variable
        if (match.Index - position > 0)
          dataBits.Add(new DataString(FormatString.Substring(position, match.Index - position)));

        // Surrounding spaces are trimmed, so {{ Bib }} and {{Bib}} name the same variable.
        dataBits.Add(new DataVariable(match.Groups["varname"].Value.Trim()));
        position = match.Index + match.Length;
      }

      // remaining plain text
      if (FormatString.Length > position)
        dataBits.Add(new DataString(FormatString.Substring(position, FormatString.Length - position)));

      m_DataBits = dataBits.ToArray();
    }

    /// <summary>
    /// Returns an empty string for a null object. Parse must have run first, which the format
    /// constructor does.
    /// </summary>
    public string Process(SettingsBase obj, bool ignoreExceptions = false)
    {
      if (obj == null)
        return "";

      string result = "";
      foreach (DataBit dataBit in m_DataBits)
      {
        if (dataBit is DataString)
        {
          result += dataBit.ToString();
        }
        else
        {
          string variableName = dataBit.ToString();
          try
          {
            // "ip" in any casing is answered with the local address rather than read from the
            // object.
            if (variableName.Equals("ip", StringComparison.OrdinalIgnoreCase))
              result += Utils.GetLocalIPAddress();
            else
              result += Convert.ToString(obj.GetPropertyValue(variableName, true, true));
          }
          catch (Exception)
          {
            // With ignoreExceptions a failing variable adds nothing and the rest of the line is
            // still built.
            if (!ignoreExceptions)
              throw;
          }
        }
      }
      return result;
    }
  }

  public abstract class DataBit
  {
    public string Content { get; set; }

    protected DataBit()
    {
    }

    public override string ToString()
    {
      return Content;
    }
  }

  public class DataVariable : DataBit
  {
    public DataVariable(string variableName)
    {
      Content = variableName;
    }
  }

  public class DataString : DataBit
  {
    public DataString(string data)
    {
      Content = data;
    }
  }
}
