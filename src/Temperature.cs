/*
 * Wraps temperature and voltage readings as serializable values with fixed display text.
 */
using System;

namespace TagTool
{
  [Serializable]
  public class Temperature
  {
    public float ValueCelsius
    {
      get;
      set;
    }

    public Temperature()
    {
    }

    public Temperature(float valueCelsius)
    {
      this.ValueCelsius = valueCelsius;
    }

    public override string ToString()
    {
      return (string.Format("{0} °C", ValueCelsius));
    }
  }

  [Serializable]
  public class Voltage : IComparable
  {
    public float ValueVolts
    {
      get;
      set;
    }

    public Voltage()
    {
    }

    public Voltage(float valueVolts)
    {
      this.ValueVolts = valueVolts;
    }

    public override string ToString()
    {
      // Two decimals with the current culture's decimal separator.
      return (string.Format("{0:0.00} V", ValueVolts));
    }

    public override bool Equals(object obj)
    {
      if (obj is Voltage)
      {
        // Equality compares the two-decimal texts, so 3.301 V and 3.304 V are equal even though
        // CompareTo orders them.
        return ((obj as Voltage).ToString().Equals(ToString()));
      }
      else
      {
        return (base.Equals(obj));
      }
    }

    public int CompareTo(object obj)
    {
      Voltage vobj = obj as Voltage;

      // uninitialized or equal
      if ((vobj == null) || (vobj.ValueVolts == ValueVolts))
      {
        // A null or non-Voltage argument is also reported as equal.
        return (0);
      }
      // smaller?
      else if (ValueVolts < vobj.ValueVolts)
      {
        return (-1);
      }
      // greatre?
      else
      {
        return (1);
      }
    }
  }
}
