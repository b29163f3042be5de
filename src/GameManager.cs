/*
 * Runs scene-wide combat effects and pausing through a single static instance, which each Awake
 * overwrites. Bomb moves and restarts explosion effect 0 at a point. It then switches off every
 * collider tagged Enemy within bombRadius and pushes every body in that radius outward. Pause sets
 * the time scale, and achievements go to GPManager only when one exists.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance = null;

    // One explosion effect per type: 0 the bomb's, 1 the bullet's.
    public GameObject[] explosions;
    public float bombRadius = 10;

    void Awake()
    {
        Instance = this;
    }

    public void Explode(int type, Vector3 position)
    {
        GameObject explosion = explosions[type];
        explosion.transform.position = position;
        // The effect is switched off and then on, so one that is already showing gets OnDisable
        // and OnEnable again and restarts at the new spot.
        explosion.SetActive(false);
        explosion.SetActive(true);
    }

    public void KillSurroundings(Vector3 position, float radius, string tag, LayerMask mask)
    {
        foreach (Collider collider in Physics.OverlapSphere(position, radius, mask))
        {
            if (collider.CompareTag(tag))
            {
                collider.gameObject.SetActive(false);
            }
        }
    }

    public void ExplosionForce(Vector3 position, float radius, float force, LayerMask mask)
    {
        foreach (Collider collider in Physics.OverlapSphere(position, radius, mask))
        {
            Rigidbody body = collider.attachedRigidbody;
            if (body != null)
            {
                body.AddExplosionForce(force, position, radius);
            }
        }
    }

    public void Bomb(Vector3 position)
    {
        Explode(0, position);
        // A mask of -1 has every bit set, so colliders on all layers are considered.
        KillSurroundings(position, bombRadius, "Enemy", -1);
        ExplosionForce(position, bombRadius, 25, -1);
    }

    public void Pause(bool paused)
    {
        Time.timeScale = paused ? 0 : 1;
    }

    public void ReportAchievement(string id)
    {
        if (GPManager.Instance != null)
        {
            GPManager.Instance.ReportAchievement(id);
        }
    }
}
