/*
 * Holds one achievement's state and converts it to and from dictionaries. PopulateAchievement
 * reads a loosely typed parameter dictionary and keeps the default for any key that is absent or
 * null. When isSecret is true, it decrypts name, title and description through Decode before
 * storing them. ConvertToDictionary and LoadFromDictionary form the IGAPISerializable round trip,
 * tagged with gapiType "achievement". Decode needs EvreNex.service.secret to be set first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace GAPI
{
    public class Achievement : IGAPISerializable
    {
        public float progress;
        public bool unlocked;

        /// <summary>
        /// The string fields start empty, so an Achievement built from an empty dictionary never
        /// exposes null strings.
        /// </summary>
        public string unlockableId = string.Empty;
        public string name = string.Empty;
        public string title = string.Empty;
        public string description = string.Empty;
        public string pointsValue = string.Empty;
        public string serviceId = string.Empty;

        /// <summary>
        /// An empty dictionary matches no key, so every field keeps its default: progress 0,
        /// unlocked false, strings empty.
        /// </summary>
        public Achievement() 
        {
            this.PopulateAchievement(new Dictionary<string, object>());
        }

        public Achievement(Dictionary<string, object> parameters)
        {
            PopulateAchievement(parameters);
        }

        public void PopulateAchievement(Dictionary<string, object> parameters)
        {
            // When isSecret is present, its value must be a boxed bool; any other type makes the
            // cast throw InvalidCastException.
            if (parameters.ContainsKey("isSecret") && ((bool)parameters["isSecret"]))
            {

                if (parameters.ContainsKey("name") && parameters["name"] != null)
                {
                    this.name = Decode((string)parameters["name"]);
                }

                if (parameters.ContainsKey("title") && parameters["title"] != null)
                {
                    this.title = Decode((string)parameters["title"]);
                }

                if (parameters.ContainsKey("description") && parameters["description"] != null)
                {
                    this.description = Decode((string)parameters["description"]);
                }
 
            }
            else
            {
                if (parameters.ContainsKey("name") && parameters["name"] != null)
                {
                    this.name = (string)parameters["name"];
                }

                if (parameters.ContainsKey("title") && parameters["title"] != null)
                {
                    this.title = (string)parameters["title"];
                }

                if (parameters.ContainsKey("description") && parameters["description"] != null)
                {
                    this.description = (string)parameters["description"];
                }
            }

                // ToString accepts numeric or string values, so a boxed 50 is stored as "50".
                if (parameters.ContainsKey("pointsValue") && parameters["pointsValue"] != null)
                {
                    this.pointsValue = parameters["pointsValue"].ToString();
                }
            

            if (parameters.ContainsKey("serviceId") && parameters["serviceId"] != null)
            {
                this.serviceId = parameters["serviceId"].ToString();
            }

            if (parameters.ContainsKey("progress") && parameters["progress"] != null)
            {
                // The value is parsed through its string form using the current culture. For
                // example, a boxed 0.5 becomes "0.5", which yields 0.5 only where the period is
                // the decimal separator.
                this.progress = float.Parse(parameters["progress"].ToString());
            }

            if (parameters.ContainsKey("unlocked") && parameters["unlocked"] != null)
            {
                // bool.Parse accepts "True" or "false" in any letter case, so a boxed true gives
                // "True" and then true; any other text throws FormatException.
                this.unlocked = bool.Parse(parameters["unlocked"].ToString());
            }

            if (parameters.ContainsKey("unlockableId") && parameters["unlockableId"] != null)
            {
                this.unlockableId = parameters["unlockableId"].ToString();
            }
        }

        public string Decode(string data)
        {
            // The key is the ASCII bytes of the first 16 characters of the service secret;
            // Substring throws if the secret is shorter than 16 characters.
            byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(EvreNex.service.secret.Substring(0, 16));
            // data must be valid Base64, or FromBase64String throws FormatException.
            byte[] encryptedBytes = Convert.FromBase64String(data);
            BlowfishEngine blowfishEngine = new BlowfishEngine();
            // No padding scheme is attached, so the decoded ciphertext must be a whole number of
            // 8-byte Blowfish blocks. Every decrypted byte is turned into text.
            BufferedBlockCipher cipher = new BufferedBlockCipher(blowfishEngine);
            // false selects decryption mode.
            cipher.Init(false, new KeyParameter(keyBytes));
            byte[] decryptedBytes = cipher.DoFinal(encryptedBytes);
            return Encoding.ASCII.GetString(decryptedBytes);
        }

        public Dictionary<String, object> ConvertToDictionary()
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();

            retVal.Add("unlockableId", this.unlockableId);
            retVal.Add("name", this.name);
            retVal.Add("title", this.title);
            retVal.Add("description", this.description);
            retVal.Add("pointsValue", this.pointsValue);
            retVal.Add("serviceId", this.serviceId);
            // progress and unlocked keep their float and bool types here. LoadFromDictionary
            // parses them back from their string forms.
            retVal.Add("progress", this.progress);
            retVal.Add("unlocked", this.unlocked);

            retVal.Add("gapiType", "achievement");

            return retVal;
        }

        /// <summary>
        /// Every key written by ConvertToDictionary must be present, or the indexer throws
        /// KeyNotFoundException; a null value throws on ToString. Unlike PopulateAchievement, this
        /// method does no secret decoding.
        /// </summary>
        public void LoadFromDictionary(Dictionary<String, object> data)
        {
            this.unlockableId = data["unlockableId"].ToString();
            this.name = data["name"].ToString();
            this.title = data["title"].ToString();
            this.description = data["description"].ToString();
            this.pointsValue = data["pointsValue"].ToString();
            this.serviceId = data["serviceId"].ToString();
            this.progress = float.Parse(data["progress"].ToString());
            this.unlocked = bool.Parse(data["unlocked"].ToString());
        }
    }
}
