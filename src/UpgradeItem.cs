public class UpgradeItem {
	public enum Upgrade { BRAKE, POWER, SPEED };

	public static int LEVEL_MAX = 5;

	/// <summary>
	/// The saved level of an upgrade for a vehicle, 0 if none.
	/// </summary>
	public static int GetLevel(Upgrade upgrade, string vehicleId) {
		return PrefsHelper.GetInt("upgrade_" + vehicleId + "_" + upgrade, 0);
	}
}
