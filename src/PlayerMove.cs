/*
 * Moves the top-down player. Update reads raw axis input into moveInput and turns the sprite to
 * face the mouse. FixedUpdate eases the Rigidbody2D velocity toward that input, plays footsteps at
 * spaced intervals while moving, and feeds speed to the Animator. moveInput is the only state
 * passed from Update to FixedUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(AudioSource))]
public class PlayerMove : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float moveSpeed = 8f;
    [SerializeField] private float acceleration = 10f;
    [SerializeField] private float deceleration = 15f;
    [SerializeField] private float footstepInterval = 0.3f;
    [SerializeField] private float footstepVolume = 0.5f;
    
    [Header("References")]
    [SerializeField] private Transform gunPivot;
    
    [Header("Audio Settings")]
    [SerializeField] private AudioClip[] footstepSounds;
    
    private Rigidbody2D rb;
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private AudioSource audioSource;
    private Camera mainCam;
    
    private Vector2 moveInput;
    private bool isFacingRight = true;
    private float nextFootstepTime;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        mainCam = Camera.main;
    }

    void Update()
    {
        // Обработка ввода
        moveInput.x = Input.GetAxisRaw("Horizontal");
        moveInput.y = Input.GetAxisRaw("Vertical");
        
        UpdateAimDirection();
    }

    void FixedUpdate()
    {
        // Плавное движение
        Vector2 targetVelocity = moveInput.normalized * moveSpeed;
        // Normalizing keeps diagonals as fast as straight moves: (1, 1) becomes magnitude 1. With
        // acceleration 10 and a fixed step of 0.02, the factor is 0.2, so velocity closes 20% of
        // the gap each step; without input, deceleration 15 closes 30%.
        rb.velocity = Vector2.Lerp(rb.velocity, targetVelocity, 
            (moveInput.magnitude > 0 ? acceleration : deceleration) * Time.fixedDeltaTime);

        // Шаги
        if (rb.velocity.magnitude > 0.1f && Time.time > nextFootstepTime)
        {
            // With footstepInterval 0.3, this gives at most about three steps per second.
            PlayFootstepSound();
            nextFootstepTime = Time.time + footstepInterval;
        }
        
        UpdateAnimations();
    }

    void PlayFootstepSound()
    {
        // An empty array plays nothing. Otherwise the integer Random.Range excludes its upper
        // bound, so the index falls between 0 and Length - 1.
        if (footstepSounds.Length == 0) return;
        
        int soundIndex = Random.Range(0, footstepSounds.Length);
        audioSource.PlayOneShot(footstepSounds[soundIndex], footstepVolume);
    }

    void UpdateAimDirection()
    {
        // Facing follows the mouse's world x relative to the player, not the direction of
        // movement.
        bool shouldFaceRight = mainCam.ScreenToWorldPoint(Input.mousePosition).x > transform.position.x;
        
        if (shouldFaceRight && !isFacingRight || !shouldFaceRight && isFacingRight)
        {
            FlipCharacter();
        }
    }

    void FlipCharacter()
    {
        isFacingRight = !isFacingRight;
        spriteRenderer.flipX = !isFacingRight;
        
        // Обновляем позицию оружия
        if (gunPivot != null)
        {
            Vector3 newPosition = gunPivot.localPosition;
            // Taking Abs before applying the sign keeps the offset size across flips: 0.4 becomes
            // -0.4 when facing left and 0.4 again when facing right.
            newPosition.x = Mathf.Abs(newPosition.x) * (isFacingRight ? 1 : -1);
            gunPivot.localPosition = newPosition;
        }
    }

    void UpdateAnimations()
    {
        bool isMoving = rb.velocity.magnitude > 0.1f;
        animator.SetBool("IsMoving", isMoving);
        animator.SetFloat("MoveSpeed", rb.velocity.magnitude);
    }
}
