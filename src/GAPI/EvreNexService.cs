/*
 * Holds a service's name and secret as given to the constructor.
 */
namespace GAPI
{
	public class EvreNexService
	{
		public string name;
		public string secret;
		
		public EvreNexService( string name, string secret )
		{
			this.name = name;
			this.secret = secret;
		}
	}
}
