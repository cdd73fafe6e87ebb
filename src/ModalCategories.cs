/// <summary>
/// Numbers modal categories explicitly from one, so no named value is zero.
/// </summary>
public enum ModalCategories {
	BeachBall  = 1,
	LoadingScreen = 2,
	DebugCanvas = 3,
	Alert = 4
}
