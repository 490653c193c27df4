/// <summary>
/// Account kinds numbered from 1, so the default value 0 matches no named member.
/// </summary>
public enum EAccountType
{
	AnonymousAccount = 1,
	GooglePlayAccount,
	AppStoreAccount,
	GoogleAnonymousAccount,
	AppStoreAnonymousAccount,
}
