using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TagTool
{
  public class FileFormat
  {
    protected string[] m_Variables;

    public string Format { get; set; }
    public string[] Variables => m_Variables;

    public void Parse()
    {
      // The class has no constructor that sets Format, so it must be assigned before Parse is
      // called.
      Regex regExVariables = new Regex(@"{{\s*(\w+)\s*}}");
      MatchCollection matches = regExVariables.Matches(Format);

      List<string> variables = new List<string>();
      foreach (Match match in matches)
      {
        variables.Add(match.Groups[1].Value);
      }
      m_Variables = variables.ToArray();
    }

    /// <summary>
    /// Parse must have run before this, since it fills the variable names looped over here.
    /// </summary>
    public string GetRegEx()
    {
      string regEx = Format;

      foreach (string variable in m_Variables)
      {
        Regex regVariable = new Regex(@"({{\s*" + variable + @"\s*}})");
        regEx = regVariable.Replace(regEx, @"(?<" + variable + @">[\w .,]*)");
      }
      return regEx;
    }


  }
}
