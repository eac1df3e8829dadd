using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace TagTool {
    /// <summary>
    /// List of detections used internally and additionally inherits from SerializableList for
    /// the ability to be serialized into a file through XML.
    /// </summary>
    [Serializable]
    public class DetectionList : SerializableList<Detection> {
        /// <summary>
        /// Reference instance of the core manager instance.
        /// </summary>
        public Manager Manager { get; set; }

        /// <summary>
        /// Initializes a new instance of the DetectionList class (default constructor).
        /// </summary>
        public DetectionList() {
            // do not set manager here, it'll break serialization ("list with circular references")
        }
        /// <summary>
        /// Initializes a new instance of the DetectionList class using the given collection.
        /// </summary>
        /// <param name="list">Collection to import as a list.</param>
        public DetectionList(DetectionList list) : base(list) {
        }
        /// <summary>
        /// Initializes a new instance of the DetectionList class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        public DetectionList(Manager manager) : this() {
            // Manager is set only here or after Load, never in the parameterless constructor.
            Manager = manager;
        }

        /// <summary>
        /// Finds the first detection that <see cref="Detection.IsSimilar"/>.
        /// </summary>
        /// <param name="detection">Comparison detection instance.</param>
        public Detection FindSimilar(Detection detection) {
            // Returns the first match in list order, so after Sort this is the earliest similar
            // detection.
            return Find(e => e.IsSimilar(detection));
        }
        /// <summary>
        /// Finds the first detection that <see cref="Detection.IsDuplicate"/>.
        /// </summary>
        /// <param name="detection">Comparison detection instance.</param>
        public Detection FindDuplicate(Detection detection) {
            // The early check mirrors IsDuplicate so the list is not scanned for passive
            // detections or marker passings.
            if (!(detection is DetectionActive) || detection.IsMarkerPassing) { return null; }
            return Find(e => e.IsDuplicate(detection));
        }
        /// <summary>
        /// Finds the first detection that <see cref="Detection.Equals(Detection)"/>.
        /// </summary>
        /// <param name="detection">Comparison detection instance.</param>
        public Detection FindEqual(Detection detection) {
            // Because Equals is not symmetric, this finds entries whose time span contains the
            // given detection's last time.
            return Find(e => e.Equals(detection));
        }
        /// <summary>
        /// Finds the first detection that has the given Transponder ID.
        /// </summary>
        /// <param name="transponderId">Transponder ID instance.</param>
        public Detection FindEqual(string transponderId) {
            return Find(e => e.TransponderId == transponderId);
        }
        /// <summary>
        /// Sorts the list by detection time.
        /// </summary>
        public void Sort() {
            // Merges that return true from RegisterDetection move a detection's time later, so the
            // list must be sorted again to stay in time order.
            Sort((e1, e2) => e1.DetectionTime.CompareTo(e2.DetectionTime)); // default sort: detection time
        }
        /// <summary>
        /// Loops through all contained detections and resets their changed flags.
        /// </summary>
        public void ResetChangedFlags() {
            foreach(var detection in this) {
                detection.ResetChangedFlag();
            }
        }
        /// <summary>
        /// Save current list contents as an XML serialized list into the given file. Hides the base method
        /// to save the entries from the contained list class as well.
        /// </summary>
        /// <param name="filename">Full path to where the serialized list data should be written.</param>
        public virtual new void Save(string filename) {
            // The known types must be passed in so the serializer can write DetectionActive and
            // DetectionPassive entries through the abstract Detection element type.
            Save(filename, KNOWN_TYPES);
        }
        /// <summary>
        /// Loads XML serialized data from the given file and transforms it into a list containing entries of the deserialized type. Hides the params version of the base call.
        /// </summary>
        /// <param name="filename">Filename of the file to deserialize.</param>
        /// <param name="manager">Core manager instance for the loaded instance.</param>
        public static new DetectionList Load(string filename, Manager manager) {
            // Supplies the concrete types because the abstract Detection cannot be created during
            // deserialization.
            var list = (DetectionList)Load(typeof(DetectionList), filename, KNOWN_TYPES);
            list.Manager = manager;
            // load() tries to construct Detection entries which can NEVER work, we need deserialized types directly!
            foreach (Detection d in list) { d.Manager = manager; } // needed for later tag assignment
            return list;
        }

        /// <summary>
        /// Adds a list entry from the given input data. Overrides the base call. Only used to maintain XmlList functionality.
        /// </summary>
        /// <param name="mappedItems">An array of strings containing the mapped values to create a list entry from.</param>
        protected override void AddItemFromData(string[] mappedItems) { }
        /// <summary>
        /// Array of known types mapping to all concrete detection classes to instantiate.
        /// </summary>
        private static Type[] KNOWN_TYPES = new Type[] { typeof(DetectionActive), typeof(DetectionPassive) };
    }
}
