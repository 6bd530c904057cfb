/*
 * Handles the player's weapon. Start spawns the selected gun on the player vehicle and finds its
 * bullet emitter. While fire is held, each frame casts a ray along the gun's forward axis and
 * shows a hit effect at the hit point. The fire sound loops until release. Health shown on the
 * shared slider falls while shots hit "enemy" cars. Below zero it stops all firing, and the
 * vehicle is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunmanController : MonoBehaviour
{
    public GameObject gunman;
    public ParticleSystem hitEmitter;
    private ParticleSystem.EmissionModule hitEmitterModule;
    public ParticleSystem bulletsEmmiter;
    private ParticleSystem.EmissionModule bulletsEmmiterModule;
    public WeaponDescriptor weaponDescriptor;
    public Transform[] guns;
    public Transform[] gunPositions;
    private PlayerBikeController playerController;
    private WeaponSoundManager weaponSoundManager;

    public Slider healthBar;

    public float health = 100f;
    private bool isFiring = false;
    /// <summary>
    /// Farthest distance at which the ray finds a hit.
    /// </summary>
    private float maxHitDistance = 30f;
    private bool isDestroyed = false;

    /// <summary>
    /// Finds scene objects by their names, so those named objects must exist when the player is
    /// spawned.
    /// </summary>
    void Awake()
    {
        gunman = GameObject.Find("gunman");
        hitEmitter = GameObject.Find("hit_emitter").gameObject.GetComponent<ParticleSystem>();
        hitEmitterModule = hitEmitter.emission;
        hitEmitterModule.enabled = false;
        weaponSoundManager = FindObjectOfType<WeaponSoundManager>();
        playerController = GetComponent<PlayerBikeController>();
        healthBar = GameObject.Find("health_slider").GetComponent<Slider>();
    }

    /// <summary>
    /// The gun prefab and its mount point share the weapon index, so both arrays must line up. The
    /// emitter starts off until fire is pressed.
    /// </summary>
    void Start(){
        Transform gun = Instantiate(guns[ItemsSelectMenu.SELECTED_WEAPON_INDEX],
            gunPositions[ItemsSelectMenu.SELECTED_WEAPON_INDEX].position,
            gunPositions[ItemsSelectMenu.SELECTED_WEAPON_INDEX].rotation);
        gun.parent = this.transform;
        bulletsEmmiter = gun.Find("bullets_emitter").gameObject.GetComponent<ParticleSystem>();
        bulletsEmmiterModule = bulletsEmmiter.emission;
        bulletsEmmiterModule.enabled = false;
        weaponDescriptor = gun.GetComponent<WeaponDescriptor>();

        isFiring = false;
        isDestroyed = false;
        health = 100.0f;
    }

    void Update(){
        // The slider is refreshed even after destruction, so it keeps showing the final value.
        healthBar.value = health;

        if (isDestroyed) return;

            if (isFiring)
            {
                RaycastHit hit;
                Vector3 source = bulletsEmmiter.transform.position;
                // The ray follows the gun's forward axis, and the range is limited to maxHitDistance.
                if (Physics.Raycast(source, bulletsEmmiter.transform.forward, out hit, maxHitDistance))
                {
                    hitEmitter.transform.position = hit.point;
                    hitEmitterModule.enabled = true;

                    // Hitting a regular "enemy" car costs the player 2 health per frame. Example:
                    // from 100, the fifty-first such frame goes below zero. Criminals take damage
                    // through particle collisions in EnemyDamageController instead.
                    if (hit.transform.tag == "enemy")
                    {
                        TakeDamage(2f);
                    }
                    else if (hit.transform.tag == "criminal")
                    {

                    }
                }
                else
                    hitEmitterModule.enabled = false;

                // Health is checked only while firing, and the check runs once, since isDestroyed
                // then stops Update.
                if (health < 0)
                {
                    weaponSoundManager.StopFireSound();
                    hitEmitterModule.enabled = false;
                    bulletsEmmiterModule.enabled = false;
                    bulletsEmmiter.Clear();
                    playerController.DestroyAndStop();
                    isDestroyed = true;
                }
            }

    }

    void TakeDamage(float amount){
        health -= amount;
    }

    /// <summary>
    /// The fire loop starts only if it is not already playing, so repeated presses don't restart
    /// the sound.
    /// </summary>
    public void OnFirePressed(){
        if (!weaponSoundManager.IsLooping())
        {
            weaponSoundManager.LoopFireSound(weaponDescriptor.audioClip);
        }
        
        bulletsEmmiterModule.enabled = true;
        isFiring = true;
    }

   	/// <summary>
   	/// Releasing stops the sound and both emitters, whether or not anything was hit.
   	/// </summary>
   	public void OnFireReleased(){
        weaponSoundManager.StopFireSound();
        hitEmitterModule.enabled = false;
        bulletsEmmiterModule.enabled = false;
        isFiring = false;
    }

}
