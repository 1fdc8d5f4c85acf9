/*
 * Moves a player through its Rigidbody2D and turns it in 90° steps. It forwards shoot and stop
 * calls to its primary laser (child 1) and, only while that object is active, to its second laser
 * (child 2).
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    public Vector2 CurrentDirection = new Vector2(1, 0);
    public float MovementSpeed = 10;
    Rigidbody2D rb;
    [HideInInspector] public ShootLaser shootLaser;
    [HideInInspector] public ShootLaser secondShootLaser;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        shootLaser = transform.GetChild(1).GetComponent<ShootLaser>();
        secondShootLaser = transform.GetChild(2).GetComponent<ShootLaser>();
        secondShootLaser.IsSecondLaser = true;
    }

    public void Move(float MovementDelay)
    {
        Vector2 v = CurrentDirection * MovementSpeed * Time.deltaTime * MovementDelay;
        // Velocity is added to rather than replaced, so repeated calls accumulate.
        rb.velocity += v;
    }
    public void Rotate()
    {
        transform.rotation *= Quaternion.Euler(new Vector3(0, 0, -90));
        // Mapping (x, y) to (y, -x) matches the -90° turn: (1, 0) becomes (0, -1), then (-1, 0),
        // then (0, 1).
        CurrentDirection = new Vector2(CurrentDirection.y, -CurrentDirection.x);
    }

    public void Shoot()
    {
        shootLaser.UpdateLaser();
        if (secondShootLaser.gameObject.activeInHierarchy)
        {
            secondShootLaser.UpdateLaser();
        }
    }

    public void StopShoot()
    {
        shootLaser.StopLaser();
        if (secondShootLaser.gameObject.activeInHierarchy)
        {
            secondShootLaser.StopLaser();
        }
    }
}
