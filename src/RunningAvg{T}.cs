using System;
using System.Collections.Generic;

namespace TagTool {
    /// <summary>
    /// Keeps at most count-1 recent values: Add trims once the list reaches count, so new
    /// RunningAvg(5) averages the last 4 values.
    /// </summary>
    public class RunningAvg<T> {
        List<T> m_List;
        int m_Count;

        /// <summary>
        /// Returns 0 when empty or when the two newest values are both zero; otherwise the plain
        /// mean of the kept values.
        /// </summary>
        public float Average {
            get {
                lock (m_List) {
                    //If there are less than 2 high values than assume timer has failed
                    //If there are no elements then also return zero
                    if(m_List.Count == 0 ||
                        (m_List.Count > 1 && Convert.ToSingle(m_List[m_List.Count - 1]) == 0 && Convert.ToSingle(m_List[m_List.Count - 2]) == 0))
                        return 0f;

                    float avg = 0;
                    foreach(T f in m_List)
                        avg += Convert.ToSingle(f);
                    return avg / m_List.Count;
                }
            }
        }

        public RunningAvg(int count) {
            m_List = new List<T>(count);
            m_Count = count;
        }
        /// <summary>
        /// Locks the same list as Average so a read never sees a half-trimmed window.
        /// </summary>
        public void Add(T value) {
            lock(m_List) {
                m_List.Add(value);
                if(m_List.Count >= m_Count)
                    m_List.RemoveAt(0);
            }
        }
    }
}
