/*
 * Tracks the health of one traffic car and draws it on the car's own health bar. Only cars tagged
 * "criminal" lose health, one hit per particle collision with the player's bullets, at a rate set
 * by the chosen weapon. When health drops below zero, an explosion plays at the car and the
 * generator takes the car back. GameController then records the kill.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyDamageController : MonoBehaviour
{
    public GameController gameController;
    public SoundManager soundManager;
    public ParticleSystem criminalExplosion;
    public Slider healthBar;
    public Image healthBarColor;
    public float health = 100.0f;

    public static Color GREEN_COLOR = new Color(0.1176f, 1f, 0f);
    public static Color RED_COLOR = new Color(255f / 255f, 0f / 255f, 0f / 255f);

    /// <summary>
    /// Damage per particle hit, indexed by ItemsSelectMenu.SELECTED_WEAPON_INDEX. 101 is above full
    /// health, so that weapon destroys with one hit.
    /// </summary>
    private float[] gunDamageValue = new float[] { 20f, 25, 40, 101 };
    private float damageValue;

    void Awake()
    {
         gameController = FindObjectOfType<GameController>();
         soundManager = FindObjectOfType<SoundManager>();
         criminalExplosion = GameObject.Find("criminal_explosion").GetComponent<ParticleSystem>();
         healthBar = transform.Find("Canvas/health_bar").GetComponent<Slider>();
         healthBarColor = transform.Find("Canvas/health_bar/Area/Fill").GetComponent<Image>();
    }

    void Start()
    {
         damageValue = gunDamageValue[ItemsSelectMenu.SELECTED_WEAPON_INDEX];
    }

    void Update()
    {
        if (healthBar.gameObject.activeSelf)
        {
            UpdateHealthBar();
        }
    }

    public void Reset()
    {
        healthBarColor.color = GREEN_COLOR;
        health = 100.0f;
    }

    void UpdateHealthBar()
    {
        healthBar.value = health;
        // The color only ever changes to red here; Reset is the only place it goes back to green.
        if (health < 30)
            healthBarColor.color = RED_COLOR;
    }

    public void TakeDamage(float amount)
    {
        health -= amount;
        UpdateHealthBar();
        // The test is strictly below zero. Example: at 25 per hit, four hits leave exactly 0 and
        // the fifth destroys the car. At 40 per hit it takes three.
        if (health < 0)
        {
            this.criminalExplosion.transform.position = this.transform.position;
            this.criminalExplosion.Emit(10);
            soundManager.CrashCriminal();
            gameController.trafficGenerator.onVehicleRemoved(transform.GetComponent<EnemyController>());
            gameController.OnCriminalDestroyed();
        }
    }

    void OnParticleCollision(GameObject other)
    {
        if (this.tag == "criminal")
            TakeDamage(damageValue);
    }
}
