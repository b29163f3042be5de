/*
 * Launches itself once on Start, then after lifespan seconds explodes through GameManager, kills
 * "Enemy" objects and pushes killMask bodies within killRadius, and deactivates.
 */
using UnityEngine;

public class BulletRB : MonoBehaviour
{
    public Rigidbody rb;
    public int force = 10;
    public float lifespan = 3;
    public int killRadius = 20;
    public LayerMask killMask = -1;
		
    void Start()
    {
        rb.AddForce(transform.forward * force, ForceMode.VelocityChange);
        // The force direction is read before this spin, so the random rotation does not change the
        // launch.
        transform.rotation = Random.rotation;
        Invoke("Death", lifespan);
    }

    void OnDisable()
    {
        // Cancels the pending Death, so a bullet disabled early never explodes later.
        CancelInvoke();
    }
		
    void Death()
    {
        GameManager.Instance.Explode(1, transform.position);
        GameManager.Instance.KillSurroundings(transform.position,killRadius,"Enemy",killMask);
        GameManager.Instance.ExplosionForce(transform.position,killRadius, 25, killMask);
        gameObject.SetActive(false);
    }

}
