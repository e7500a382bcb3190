/*
 * Chases the Player-tagged object with a Rigidbody2D, steering along a short waypoint list. The
 * list is rebuilt every recalculateInterval, and sooner when it runs empty or the enemy touches an
 * obstacle. Once the enemy is in range and attackTimer has run out, PerformAttack stops it, plays
 * the attack trigger, waits, and kills the player through Death if the player is still close.
 * isAttacking freezes Update for the whole attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    [Header("Movement Settings")]
    public float speed = 3f;
    public LayerMask obstacleLayer;
    public float radius = 0.5f;
    public float recalculateInterval = 1f;

    [Header("References")] 
    public Animator animator;
    
    [Header("Attack Settings")]
    public float attackRange = 1.5f;
    public float attackCooldown = 2f;
    public int attackDamage = 10;
    public float attackDelay = 0.5f;
    public Transform attackPoint;
    public static System.Action OnEnemyDeath; // Событие смерти

    private Transform player;
    private List<Vector2> path = new List<Vector2>();
    private float recalculateTimer;
    private Rigidbody2D rb;
    private float attackTimer;
    private bool isAttacking;
    private Death playerDeath;

    void Start()
    {
        // Needs an object tagged Player that carries a Death component to exist when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        rb = GetComponent<Rigidbody2D>();
        recalculateTimer = recalculateInterval;
        attackTimer = attackCooldown;
        playerDeath = player.GetComponent<Death>();
    }

    void Update()
    {
        if (isAttacking) return;

        // Проверка дистанции для атаки
        float distance = Vector2.Distance(transform.position, player.position);
        if (distance <= attackRange && attackTimer <= 0)
        {
            StartCoroutine(PerformAttack());
            return;
        }

        // Движение
        recalculateTimer -= Time.deltaTime;
        // Both timers tick only on movement frames; they do not count down during an attack or on
        // the frame an attack begins.
        attackTimer -= Time.deltaTime;
        if (recalculateTimer <= 0 || path.Count == 0)
        {
            FindPathToPlayer();
            recalculateTimer = recalculateInterval;
        }

        FollowPath();
        UpdateAnimations();
    }

    void FindPathToPlayer()
    {
        path.Clear();
        Vector2 directionToPlayer = (player.position - transform.position).normalized;
        // The ray spans exactly the distance to the player, so only obstacles between the two
        // trigger a detour.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, directionToPlayer, Vector2.Distance(transform.position, player.position), obstacleLayer);

        if (hit.collider != null)
        {
            // For a player straight to the right, direction (1, 0) gives perpendicular (0, 1), so
            // the detour point is 2 units above or below, picked at random.
            Vector2 avoidanceDirection = Vector2.Perpendicular(directionToPlayer) * (Random.value > 0.5f ? 1 : -1);
            path.Add((Vector2)transform.position + avoidanceDirection * 2f);
            path.Add(player.position);
        }
        else
        {
            path.Add(player.position);
        }
    }

    void FollowPath()
    {
        if (path.Count == 0) return;

        Vector2 targetPosition = path[0];
        Vector2 moveDirection = (targetPosition - (Vector2)transform.position).normalized;

        // Velocity is set outright at full speed, with no easing. The sprite flips by the sign of
        // x, with a 0.1 dead zone so near-vertical moves keep the current facing.
        rb.velocity = moveDirection * speed;

        if (moveDirection.x > 0.1f)
            transform.localScale = new Vector3(1, 1, 1);
        else if (moveDirection.x < -0.1f)
            transform.localScale = new Vector3(-1, 1, 1);

        // A waypoint within 0.5 units is dropped. When the list empties, the next Update rebuilds
        // it.
        if (Vector2.Distance(transform.position, targetPosition) < 0.5f)
            path.RemoveAt(0);

        // Touching an obstacle clears the path and zeroes the timer, forcing a new path on the
        // next Update.
        if (Physics2D.OverlapCircle(transform.position, radius, obstacleLayer))
        {
            path.Clear();
            recalculateTimer = 0f;
        }
    }

    System.Collections.IEnumerator PerformAttack()
    {
        isAttacking = true;
        rb.velocity = Vector2.zero;
    
        Debug.Log("Attack started");
        animator.SetTrigger("Attack");
        yield return new WaitForSeconds(attackDelay);

        // Distance is checked again after the windup, so a player who leaves range during
        // attackDelay survives.
        float distance = Vector2.Distance(transform.position, player.position);
        Debug.Log($"Attack condition: {distance <= attackRange} (Distance: {distance}), PlayerDeath: {playerDeath != null}");

        if (distance <= attackRange && playerDeath != null)
        {
            Debug.Log("Attempting to kill player");
            playerDeath.kill();
        }

        // The cooldown restarts only after this recovery. With the defaults, attacks are at least
        // 0.5 + 0.5 + 2 = 3 seconds apart.
        yield return new WaitForSeconds(0.5f);
        attackTimer = attackCooldown;
        isAttacking = false;
    
        Debug.Log("Attack finished");
    }

    void UpdateAnimations()
    {
        bool isMoving = rb.velocity.magnitude > 0.1f;
        animator.SetBool("IsMoving", isMoving);
        animator.SetFloat("MoveSpeed", rb.velocity.magnitude);
    }

    public void Die()
    {
        // Subscribers to the static event are notified before the object is destroyed.
        OnEnemyDeath?.Invoke(); // Вызываем событие перед уничтожением
        Destroy(gameObject);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
        Gizmos.DrawWireSphere(attackPoint.position, attackRange);

        Gizmos.color = Color.yellow;
        // Draws the current path as a chain from the enemy through each waypoint.
        for (int i = 0; i < path.Count; i++)
        {
            Gizmos.DrawSphere(path[i], 0.2f);
            if (i > 0)
                Gizmos.DrawLine(path[i - 1], path[i]);
            else
                Gizmos.DrawLine(transform.position, path[i]);
        }
    }
}
