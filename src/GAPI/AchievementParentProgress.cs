using System;
using System.Collections.Generic;

namespace GAPI
{
    /// <summary>
    /// @brief Builds payload to unlock another game's achievement
    /// </summary>
    public class AchievementParentProgress
    {
        public string id;
        public float progress;
        public string parentServiceName;
        /// <summary>
        /// The secret is only hashed into the checksum and is never placed in the payload itself.
        /// </summary>
        public string parentServiceSecret;
        public bool unlocked;

        /// <summary>
        /// @brief AchievementParentProgress Constructor
        /// </summary>
        public AchievementParentProgress(string id, float progress, string parentServiceName, string parentServiceSecret)
        {
            this.id = id;
            this.progress = progress;
            this.parentServiceName = parentServiceName;
            this.parentServiceSecret = parentServiceSecret;
            unlocked = false;
        }

        public AchievementParentProgress(string id, float progress, string parentServiceName, string parentServiceSecret, bool unlocked)
        {
            this.id = id;
            this.progress = progress;
            this.parentServiceName = parentServiceName;
            this.parentServiceSecret = parentServiceSecret;
            this.unlocked = unlocked;
        }

        /// <summary>
        /// @brief The payload to be provided to post achievement
        /// </summary>
        /// <returns></returns>
        public Dictionary<String, object> GetPayload()
        {
            // An unlock sends the word "unlock" in place of the number. Otherwise the value is
            // formatted in the current culture.
            string progressStr = (this.unlocked) ? "unlock" : this.progress.ToString();

            // UTC to the second, with T and Z copied literally. Its text feeds the checksum, so it
            // must not change after hashing.
            Dictionary<string, object> payload = new Dictionary<string, object>
            {
                {"timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")},
                {"progress", progressStr},
                {"serviceName", parentServiceName},
                {"unlockableName", id}
            };

            // Added last so the checksum never hashes itself. GetChecksum casts every field it
            // reads to String.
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
        /// If achievement name, progress, service name or service secret value is invalid </exception>
        public bool Validate()
        {
            // A null field throws NullReferenceException here rather than EvreNexException.
            if ( id.Length < 1 )
                throw new EvreNexException("achievement name value invalid");

            // Only NaN is rejected. Infinity and negative values pass.
            if (float.IsNaN(progress))
                throw new EvreNexException("achievement progress value invalid");

            if (parentServiceName.Length < 1)
                throw new EvreNexException("achievement service name value invalid");

            if (parentServiceSecret.Length < 1)
                throw new EvreNexException("achievement service secret value invalid");

            return true;
        }

        /// <summary>
        /// @brief Return the endpoint url for this object
        /// </summary>
        /// <returns> String value of url for post </returns>
        public string GetURITail()
        {
            return id;
        }

        public string GetChecksum(Dictionary<string, object> payload)
        {
            // The order is name, secret, progress, timestamp, then id. For progress 0.5 that is
            // name + secret + "0.5" + timestamp + id.
            string checksumStr = (this.parentServiceName + this.parentServiceSecret +
                                 (String)payload["progress"] + (String)payload["timestamp"] +
                                 (String)payload["unlockableName"]);
            return Encryption.SHA1Sum(checksumStr);
        }
    }
}
