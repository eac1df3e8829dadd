using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Linq;
namespace TagTool {
    /// <summary>
    /// A Participant is an entry which assigns a Bib number to a Tag.
    /// </summary>
    [Serializable]
    public class Participant : SettingsBase {
        /// <summary>
        /// Core manager instance alias.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Manager Manager { get; set; }
        /// <summary>
        /// Attached tag instance.
        /// </summary>
        [XmlIgnore]
        public Tag Tag { get { return Manager == null ? null : Manager.Tags.Find(TransponderId); } }
        /// <summary>
        /// Transponder Id of this participant.
        /// </summary>
        public string TransponderId { get; set; }
        /// <summary>
        /// Bib number assigned to this participant.
        /// </summary>
        public int Bib { get; set; }
        /// <summary>
        /// Extra field with additional information on this Bib in 255 chars.
        /// [Custom APP only: User defined field]
        /// </summary>
        public string Field1 { get; set; }
        /// <summary>
        /// Extra field with additional information on this Bib in 255 chars.
        /// [Custom APP only: User defined field]
        /// </summary>
        public string Field2 { get; set; }
        /// <summary>
        /// Extra field with additional information on this Bib in 255 chars.
        /// [Custom APP only: User defined field]
        /// </summary>
        public string Field3 { get; set; }
        /// <summary>
        /// Extra field with additional information on this Bib in 255 chars.
        /// [Custom APP only: User defined field]
        /// </summary>
        public string Field4 { get; set; }
        /// <summary>
        /// The range of Bibs containing all other Bibs from the same range.
        /// </summary>
        [XmlIgnore]
        public BibNumRange Range { get; set; }
        /// <summary>
        /// Checks whether the this participant's bib number and transponder id are unique across all known participants.
        /// </summary>
        public bool IsUnique {
            get {
                // With no Manager or participant list, a participant is reported as not unique.
                if (Manager == null || Manager.Participants == null) { return false; }
                // A participant is not unique if another participant shares its bib, or shares a
                // non-empty transponder id. Empty ids are never treated as clashes, but equal bibs
                // always are, even bib 0.
                return !Manager.Participants.Exists(e => e != this && (e.Bib == Bib || (e.TransponderId == TransponderId && !String.IsNullOrEmpty(TransponderId))));
            }
        }

        /// <summary>
        /// Initializes a new instance of this class (default constructor).
        /// </summary>
        public Participant() : base() { }
        /// <summary>
        /// Initializes a new instance of this class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="transponderId">Transponder id string.</param>
        /// <param name="bib">Bib number.</param>
        /// <param name="field1">Optional user defined field 1.</param>
        /// <param name="field2">Optional user defined field 2.</param>
        /// <param name="field3">Optional user defined field 3.</param>
        /// <param name="field4">Optional user defined field 4.</param>
        public Participant(Manager manager, string transponderId, int bib, string field1 = null, string field2 = null, string field3 = null, string field4 = null) : this() {
            Manager = manager;
            TransponderId = transponderId;
            Bib = bib;
            Field1 = field1;
            Field2 = field2;
            Field3 = field3;
            Field4 = field4;
        }
        /// <summary>
        /// Loads default values for this instance.
        /// </summary>
        public override void LoadDefaults() {
            // Bib is not reset here and keeps whatever value it already had.
            TransponderId = "";
            Field1 = "";
            Field2 = "";
            Field3 = "";
            Field4 = "";
        }
        /// <summary>
        /// Attaches a Transponder id string to this participant and sets the changedFlag to signal the change.
        /// </summary>
        public void SetTransponderId(string transponderId) {
            TransponderId = transponderId;
            // Use this instead of the plain setter when the change must be flagged for saving.
            base.SetChangedFlag();
        }
        /// <summary>
        /// Returns a string representation of this class (Bib number).
        /// </summary>
        public override string ToString() {
            return Convert.ToString(Bib);
        }
        /// <summary>
        /// Checks whether the given transponder id matches this tag.
        /// </summary>
        /// <param name="transponderId">Transponder id to check.</param>
        public bool IsMatch(string transponderId) {
            // Ignores letter case, so "89abcf" matches "89ABCF"; a null argument throws, while a
            // null TransponderId simply does not match.
            return transponderId.Equals(TransponderId, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Checks wether the given tag has a matching transponder id.
        /// </summary>
        /// <param name="tag">Tag instance to check.</param>
        public bool IsMatch(Tag tag) {
            return IsMatch(tag.Id);
        }
    }
}
