using System;
using System.Collections.Generic;

namespace GAPI
{
    /// <summary>
    /// Progress on this game's own achievement. The checksum is keyed by EvreNex.service rather
    /// than by a parent service.
    /// </summary>
    public class AchievementProgress
    {
        public string unlockableId;
        public float progress;
        public bool unlocked;

        /// <summary>
        /// @brief AchievementProgress Constructor
        /// </summary>
        public AchievementProgress(string unlockableId, float progress)
        {
            this.unlockableId = unlockableId;
            this.progress = progress;
            this.unlocked = false;
        }

        public AchievementProgress(string unlockableId, float progress, bool unlocked)
        {
            this.unlockableId = unlockableId;
            this.progress = progress;
            this.unlocked = unlocked;
        }

        public Dictionary<String, object> GetPayload()
        {
            // An unlock sends "unlock" in place of the number, formatted as in the parent variant.
            string progressStr = (this.unlocked) ? "unlock" : this.progress.ToString();

            Dictionary<string, object> payload = new Dictionary<string, object>
            {
                {"timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")},
                {"progress", progressStr},
                {"unlockableName", unlockableId}
            };

            // Added after the fields it hashes, so it is not part of its own input.
            payload["checksum"] = GetChecksum(payload);

            return payload;
        }

        /// <summary>
        /// @brief Throws exceptions to let developers know if their data is wrong
        /// </summary>
        /// <returns>
        /// Return true if all data is valid
        /// </returns>
        /// <exception cref="EvreNexException"> 
        /// If achievement name or progress value is invalid </exception>
        public bool Validate()
        {
            // A null unlockableId throws NullReferenceException. Only NaN progress is rejected.
            if ( this.unlockableId.Length < 1 )
                throw new EvreNexException("achievement name value invalid");

            if (float.IsNaN(this.progress))
                throw new EvreNexException("achievement progress value invalid");
        
            return true;
        }

        /// <summary>
        /// @brief Return the endpoint url for this object
        /// </summary>
        /// <returns> String value of url for post </returns>
        public string GetURITail()
        {
            return this.unlockableId;
        }

        public string GetChecksum(Dictionary<string, object> payload)
        {
            // The order is service name, secret, progress, timestamp, then unlockableName.
            // Changing it changes every checksum.
            string checksumStr = (EvreNex.service.name + EvreNex.service.secret +
                                 (String)payload["progress"] + (String)payload["timestamp"] +
                                 (String)payload["unlockableName"]);
            return Encryption.SHA1Sum(checksumStr);
        }
    }
}
