/*
 * Keeps the menu choices in statics so the game scene can read them. Vehicle and weapon rotators
 * report selections through OnItemSelected, and a button toggles night mode.
 */
using UnityEngine;

public class ItemsSelectMenu : MonoBehaviour
{
	/// <summary>
	/// The vehicle and weapon indexes are read by GameController, GunmanController and
	/// EnemyDamageController to choose a prefab and damage.
	/// </summary>
	public static int SELECTED_VEHICLE_INDEX = 0;
	public static UnlockableItem SELECTED_VEHICLE_ITEM;

	public static int SELECTED_WEAPON_INDEX = 0;
	public static bool SELECTED_NIGHT_MODE = false;

	public UnlockableItemsRotator vehicleRotator;
	public UnlockableItemsRotator weaponRotator;

	/// <summary>
	/// Either rotator may be missing. Each present one is subscribed and then asked to show its
	/// current item.
	/// </summary>
	void Start(){
		if (vehicleRotator != null) {
			vehicleRotator.OnItemSelected += OnVehicleSelected;
			vehicleRotator.ShowCurrentItem ();
		}
		if (weaponRotator != null) {
			weaponRotator.OnItemSelected += OnWeaponSelected;
			weaponRotator.ShowCurrentItem ();
		}
	}

	public void OnVehicleSelected(int index, UnlockableItem item){
		SELECTED_VEHICLE_INDEX = index;
		SELECTED_VEHICLE_ITEM = item;
	}

	/// <summary>
	/// Only the index is kept; the weapon item itself is not stored.
	/// </summary>
	public void OnWeaponSelected(int index, UnlockableItem item){
        SELECTED_WEAPON_INDEX = index;
	}

	public void OnNightModeClicked(){
		SELECTED_NIGHT_MODE = !SELECTED_NIGHT_MODE;
		Log.i ("night mode: " + SELECTED_NIGHT_MODE);
	}
}
