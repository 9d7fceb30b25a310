/*
 * Builds an unlockable's display fields from one parsed response dictionary. When the dictionary
 * flags the item as secret, the name, title and description arrive Base64-encoded and encrypted.
 * They are decrypted with Blowfish, keyed by the first 16 characters of the current service
 * secret; otherwise they are copied as they are. Points, service id and id are stored as strings
 * whatever their parsed type.
 */
using System.Collections.Generic;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace GAPI
{
    public class Unlockable
	{
		public string name = string.Empty;
		public string title = string.Empty;
		public string description = string.Empty;
		public string pointsValue = string.Empty;
		public string id = string.Empty;
		public string serviceId = string.Empty;
		
		public Unlockable()
		{
			// The parameterless constructor leaves every field as an empty string.
			PopulateUnlockable(new Dictionary<string, object>());
		}
		
		public Unlockable(Dictionary<string, object> parameters)
		{
			PopulateUnlockable(parameters);
		}
		
		public void PopulateUnlockable( Dictionary<string, object> parameters )
		{
			
			// A missing or false isSecret means plain text, and a non-bool value there throws
			// InvalidCastException.
			if( parameters.ContainsKey("isSecret") && (bool)parameters["isSecret"] == true)
			{
				if(parameters.ContainsKey("name") && parameters["name"] != null ){
					name = Decode( (string)parameters["name"] );
				}		
				if(parameters.ContainsKey("title") && parameters["title"] != null ){
					title = Decode( (string)parameters["title"] );
				}	
				if(parameters.ContainsKey("description") && parameters["description"] != null ){
					description = Decode( (string)parameters["description"] );
				}
			}
			else
			{
				if(parameters.ContainsKey("name") && parameters["name"] != null ){
					name = (string)parameters["name"];
				}		
				if(parameters.ContainsKey("title") && parameters["title"] != null ){
					title = (string)parameters["title"];
				}	
				if(parameters.ContainsKey("description") && parameters["description"] != null ){
					description = (string)parameters["description"];
				}
			}
			// ToString keeps numbers as text; for example, a parsed 50 becomes "50".
			if(parameters.ContainsKey("pointsValue") && parameters["pointsValue"] != null ){
				pointsValue = parameters["pointsValue"].ToString();
			}		
			if(parameters.ContainsKey("serviceId") && parameters["serviceId"] != null ){
				serviceId = parameters["serviceId"].ToString();
			}	
			if(parameters.ContainsKey("id") && parameters["id"] != null ){
				id = parameters["id"].ToString();
			}	
		}
		
		public string Decode(string data)
		{
			
			// The key is the ASCII bytes of the first 16 characters of the secret, and a secret
			// shorter than 16 characters throws ArgumentOutOfRangeException.
			byte[] serviceSecretBytes = System.Text.Encoding.ASCII.GetBytes( EvreNex.service.secret.Substring(0, 16) );
			
			byte[] encryptedTextBytes = System.Convert.FromBase64String(data);
			
			BlowfishEngine blowfishEngine = new BlowfishEngine();
	        // This buffered cipher does no padding handling, so the decoded bytes must be a whole
	        // number of 8-byte Blowfish blocks or DoFinal throws.
	        BufferedBlockCipher bufferedBlockCipher = new BufferedBlockCipher(blowfishEngine);
	        bufferedBlockCipher.Init(false, new KeyParameter(serviceSecretBytes));
	        
	        byte[] performedBytes = bufferedBlockCipher.DoFinal(encryptedTextBytes);
	        // Trim strips only leading and trailing white space from the decrypted text.
	        string performedText = System.Text.Encoding.ASCII.GetString(performedBytes).Trim();
	        
	        return performedText;
		}
	}
}
