/// <summary>
/// Authorization stages numbered 1 through 5 in listed order; 0, the default, is unnamed.
/// </summary>
public enum EAuthorizationProgress
{
	ExternalServiceAuthorization = 1,
	ServerAuthorization,
	GetRemoteModelStatus,
	UpdateLocalModel,
	Finish
}
