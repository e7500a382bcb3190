/*
 * Fires a hitscan weapon: each Fire1 press, at most once per fireRate, casts a 2D ray from
 * firePoint along its right axis with random spread. Each shot shows a brief tracer and a muzzle
 * flash and kills Enemy or Explosive colliders through Death. currentAmmo is shared by Shoot and
 * the Reload coroutine. While isReloading or Menu.GameIsPaused is set, Update ignores all input.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class HitScanShooter : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform firePoint;
    [SerializeField] private LayerMask hitLayers;
    [SerializeField] private LineRenderer bulletTracer;
    [SerializeField] private ParticleSystem impactEffect;
    [SerializeField] private ParticleSystem muzzleFlash;
    [SerializeField] private AudioClip shootSound;
    [SerializeField] private AudioClip reloadSound;
    [SerializeField] private AudioClip emptySound;

    [Header("Weapon Settings")]
    [SerializeField] private float fireRate = 0.1f;
    [SerializeField] private int maxAmmo = 30;
    [SerializeField] private float reloadTime = 1.5f;
    [SerializeField] private float range = 100f;
    [SerializeField] private float spreadAngle = 0.5f;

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
        bulletTracer.enabled = false;
    }

    void Update()
    {
        if (isReloading || Menu.GameIsPaused) return;

        // GetButtonDown fires once per click rather than while held. With no ammo, the press plays
        // the empty sound instead.
        if (Input.GetButtonDown("Fire1") && Time.time >= nextFireTime)
        {
            if (currentAmmo > 0)
            {
                Shoot();
            }
            else
            {
                audioSource.PlayOneShot(emptySound);
            }
        }

        // Reload starts only when the magazine is not full. The early return above blocks a second
        // reload while one is running.
        if (Input.GetKeyDown(KeyCode.R) && currentAmmo < maxAmmo)
        {
            StartCoroutine(Reload());
        }
    }

    void Shoot()
    {
        currentAmmo--;
        // A shot at t = 3.00 with fireRate 0.1 allows the next shot from t = 3.10.
        nextFireTime = Time.time + fireRate;

        Vector3 shotDirection = GetShotDirection();
        RaycastHit2D hit = Physics2D.Raycast(firePoint.position, shotDirection, range, hitLayers);

        DrawTracer(hit.point);
        PlayMuzzleFlash();
        audioSource.PlayOneShot(shootSound);

        if (hit.collider != null)
        {
            HandleHit(hit);
        }
    }

    Vector3 GetShotDirection()
    {
        Vector3 baseDirection = firePoint.right;
        // With spreadAngle 0.5, the shot is turned about z by a random angle between -0.5 and 0.5
        // degrees.
        float spread = Random.Range(-spreadAngle, spreadAngle);
        return Quaternion.Euler(0, 0, spread) * baseDirection;
    }

    void DrawTracer(Vector3 hitPoint)
    {
        bulletTracer.enabled = true;
        bulletTracer.SetPosition(0, firePoint.position);
        // A missed ray leaves hit.point at zero, so the tracer is drawn range units along
        // firePoint.right instead.
        bulletTracer.SetPosition(1, hitPoint != Vector3.zero ? hitPoint : firePoint.position + firePoint.right * range);
        // Invoke calls DisableTracer by name after 0.05 seconds, so the tracer only flashes; the
        // next shot enables it again.
        Invoke("DisableTracer", 0.05f);
    }

    void DisableTracer()
    {
        bulletTracer.enabled = false;
    }

    void PlayMuzzleFlash()
    {
        if (muzzleFlash != null) muzzleFlash.Play();
    }

    /// <summary>
    /// Called only for a non-null collider. Both tagged cases need a Death component on the hit
    /// object.
    /// </summary>
    void HandleHit(RaycastHit2D hit)
    {
        // Эффект попадания
        Instantiate(impactEffect, hit.point, Quaternion.identity);

        // Логика урона
        if (hit.collider.CompareTag("Enemy"))
        {
            hit.collider.GetComponent<Death>().kill();
        }
        else if (hit.collider.CompareTag("Explosive"))
        {
            hit.collider.GetComponent<Death>().kill();
        }
    }

    IEnumerator Reload()
    {
        isReloading = true;
        audioSource.PlayOneShot(reloadSound);
        
        // Ammo is refilled only after the full wait; shooting stays blocked until then.
        yield return new WaitForSeconds(reloadTime);
        
        currentAmmo = maxAmmo;
        isReloading = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The editor line shows the maximum ray length.
        Gizmos.DrawLine(firePoint.position, firePoint.position + firePoint.right * range);
    }
}
