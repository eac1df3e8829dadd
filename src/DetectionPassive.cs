using System;
namespace TagTool {
    /// <summary>
    /// Class used for passive UHF detections.
    /// </summary>
    public class DetectionPassive : Detection {
        /// <summary>
        /// Initializes a new instance of this class (default).
        /// </summary>
        public DetectionPassive() : base() { }
        /// <summary>
        /// Initializes a new instance of this class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Receiving reader instance.</param>
        /// <param name="detectionTime">Detection timestamp.</param>
        /// <param name="hitCount">How often this tag was detected.</param>
        /// <param name="transponderId">Transponder's ID.</param>
        public DetectionPassive(Manager manager, DeviceReader reader, DateTime detectionTime, int hitCount, string transponderId) : base(manager, reader, detectionTime, hitCount, transponderId) {
        }
        /// <summary>
        /// Initializes a new instance of this class using the given parameters.
        /// </summary>
        /// <param name="manager">Core manager instance.</param>
        /// <param name="reader">Receiving reader instance.</param>
        /// <param name="detectionTime">Detection timestamp.</param>
        /// <param name="hitCount">How often this tag was detected.</param>
        /// <param name="transponderId">Transponder's ID.</param>
        /// <param name="orderId">[TagTool only] Order ID of this marker passing.</param>
        public DetectionPassive(Manager manager, DeviceReader reader, DateTime detectionTime, int hitCount, string transponderId, string orderId) : base(manager, reader, detectionTime, hitCount, transponderId, orderId) {
        }
    }
}
