/*
 * Supplies the service URLs; the request queue reads the talkback and secure base ones, IStats the
 * stats one.
 */
namespace GAPI
{
	public interface IEnvironment
	{
		string GetBaseUrl();
		string GetSecureBaseUrl();
		string GetSlUrl();
		string GetBaseSslUrl();
		string GetTalkbackUrl();
		string GetStatsUrl();
		string GetStaticUrl();
		string GetSigninUrl();
	}
}
