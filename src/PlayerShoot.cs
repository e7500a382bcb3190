/*
 * Fires projectiles at the mouse: holding Fire1 spawns a PlayerBullet-tagged prefab every fireRate
 * seconds with random spread and a fixed speed. Each bullet is removed after bulletLifetime if it
 * has not hit anything. The ammo count is shown in TextAmmo after each change and is refilled by
 * Reload or topped up by AddAmmo. While reloading or paused, Update skips aiming, firing and
 * reloading.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerShoot : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform firePoint;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private AudioClip shootSound;
    [SerializeField] private AudioClip reloadSound;
    [SerializeField] private ParticleSystem muzzleFlash;
    [SerializeField] private TMPro.TextMeshProUGUI TextAmmo;
    
    [Header("Settings")]
    [SerializeField] private float fireRate = 0.2f;
    [SerializeField] private int maxAmmo = 100;
    [SerializeField] private float reloadTime = 1.5f;
    [SerializeField] private float bulletSpeed = 15f;
    [SerializeField] private float bulletLifetime = 2f;
    [SerializeField] private float spreadAngle = 5f;
    
    private int currentAmmo;
    private float nextFireTime;
    private bool isReloading;
    private AudioSource audioSource;
    private Camera mainCam;

    void Start()
    {
        currentAmmo = maxAmmo;
        audioSource = GetComponent<AudioSource>();
        mainCam = Camera.main;
        TextAmmoChange();
    }

    void Update()
    {
        if (isReloading || Menu.GameIsPaused) return;

        HandleAiming();

        // GetButton keeps firing while the button is held. When ammo is out, the sound plays only
        // on the press frame, so holding does not repeat it.
        if (Input.GetButton("Fire1") && Time.time >= nextFireTime)
        {
            if (currentAmmo > 0)
            {
                Shoot();
                nextFireTime = Time.time + fireRate;
            }
            else if (Input.GetButtonDown("Fire1"))
            {
                audioSource.PlayOneShot(reloadSound);
            }
        }

        // Reload starts only when ammo is not full. The early return blocks overlapping reloads.
        if (Input.GetKeyDown(KeyCode.R) && currentAmmo != maxAmmo)
        {
            StartCoroutine(Reload());
        }
    }

    void HandleAiming()
    {
        Vector2 direction = (mainCam.ScreenToWorldPoint(Input.mousePosition) - transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        firePoint.rotation = Quaternion.Euler(0, 0, angle); // Только точку выстрела вращаем
    }

    void Shoot()
    {
        currentAmmo--;
        TextAmmoChange();
        
        // Casting to Vector2 drops the camera-depth z before normalizing, so the direction lies in
        // the 2D plane.
        Vector2 shootDirection = ((Vector2)(mainCam.ScreenToWorldPoint(Input.mousePosition) - firePoint.position)).normalized;
        float spread = Random.Range(-spreadAngle, spreadAngle);
        // With spreadAngle 5, each bullet turns by a random angle from -5 to 5 degrees.
        shootDirection = Quaternion.Euler(0, 0, spread) * shootDirection;

        GameObject bullet = Instantiate(bulletPrefab, firePoint.position, Quaternion.identity);
        // The tag makes Bullet treat this as a player shot that kills Enemy-tagged targets. The
        // prefab must have a Rigidbody2D for the velocity line.
        bullet.tag = "PlayerBullet";
        bullet.GetComponent<Rigidbody2D>().velocity = shootDirection * bulletSpeed;
        // The delayed Destroy cleans up bullets that miss; Bullet removes itself sooner on impact.
        Destroy(bullet, bulletLifetime);
        
        if (muzzleFlash != null) muzzleFlash.Play();
        if (shootSound != null) audioSource.PlayOneShot(shootSound);
    }

    IEnumerator Reload()
    {
        isReloading = true;
        if (reloadSound != null) audioSource.PlayOneShot(reloadSound);
        
        yield return new WaitForSeconds(reloadTime);
        
        currentAmmo = maxAmmo;
        isReloading = false;
        TextAmmoChange();
    }
    
    /// <summary>
    /// For example, 95 plus 20 with maxAmmo 100 gives 100.
    /// </summary>
    public void AddAmmo(int amount)
    {
        // Ammo is capped at maxAmmo.
        currentAmmo = Mathf.Min(currentAmmo + amount, maxAmmo);
        TextAmmoChange();
    }
    
    public void TextAmmoChange()
    {
        // Shown as current/max, for example 42/100.
        TextAmmo.text = $"{currentAmmo}/{maxAmmo}";
    }
}
