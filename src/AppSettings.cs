public class AppSettings {
	/// <summary>
	/// Plain static fields, not const, so any code can reassign them.
	/// </summary>
	public static string PACKAGE_ID = "com.ixmelix.police.rider";
	public static string MORE_APPS_DEFAULT_PACKAGE_ID = "com.ixmelix.racer.moto3d";
	public static int THIS_APP_VERSION = 10;
}
