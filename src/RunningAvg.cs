/*
 * Averages the most recent values up to the count given to the constructor; Add and Average both
 * lock on the list.
 */
using System.Collections.Generic;

namespace TagTool
{
  public class RunningAvg
  {
    private List<float> m_List;
    private int m_Count;

    public float Average
    {
      get
      {
        lock (m_List)
        {
          if (m_List.Count == 0)
          {
            return 0.0F;
          }

          float result = 0.0F;

          foreach (float x in m_List)
          {
            result += x;
          }

          return result / m_List.Count;
        }
      }
    }

    public RunningAvg(int count)
    {
      m_List = new List<float>(count);
      m_Count = count;
    }

    public void Add(float value)
    {
      lock (m_List)
      {
        m_List.Add(value);

        if (m_List.Count > m_Count)
        {
          // Dropping the oldest keeps the window: with count 3, adding 1, 2, 3, 4 leaves 2, 3, 4,
          // average 3.
          m_List.RemoveAt(0);
        }
      }
    }
  }
}
