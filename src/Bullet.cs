/*
 * Acts as a projectile that reacts only to non-trigger colliders on collisionLayers. It spawns an
 * impact effect and kills the target through its Death component when the bullet and target tags
 * pair up as player shot on Enemy or enemy shot on Player.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private GameObject impactEffect;
    [SerializeField] private LayerMask collisionLayers;
    
    /// <summary>
    /// The mask test shifts 1 by the layer number, so a collider on layer 8 checks bit 256; if that
    /// bit is clear the AND gives 0 and the bullet passes through.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Игнорируем триггеры и невалидные слои
        if (collision.isTrigger || 
           (collisionLayers.value & (1 << collision.gameObject.layer)) == 0)
            return;

        HandleImpact(collision);
    }

    private void HandleImpact(Collider2D collision)
    {
        // Эффект попадания
        if (impactEffect != null)
            Instantiate(impactEffect, transform.position, Quaternion.identity);

        // Обработка урона для разных тегов
        if (gameObject.CompareTag("PlayerBullet") && collision.CompareTag("Enemy"))
        {
            collision.GetComponent<Death>().kill();
        }
        else if (gameObject.CompareTag("EnemyBullet") && collision.CompareTag("Player"))
        {
            collision.GetComponent<Death>().kill();
        }

        // The bullet is removed after any valid impact, whether or not a tag pair matched.
        Destroy(gameObject);
    }
}
