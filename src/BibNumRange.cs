using System;
using System.Collections.Generic;
namespace TagTool {
    /// <summary>
    /// List of Bibs with string representation.
    /// </summary>
    [Serializable]
    public class BibNumRange : List<Participant> {
        /// <summary>
        /// Returns a string representation of this class.
        /// </summary>
        public override string ToString() {
            // Shows the first and last entries in list order, for example "5 .. 12"; a single
            // entry shows just "5", and an empty range shows "".
            return Count == 0 ? "" : String.Format("{0}" + (Count > 1 ? " .. {1}" : ""), this[0], this[Count - 1]);
        }
    }
}
