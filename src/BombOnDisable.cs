/*
 * When disabled, asks the GameManager singleton to bomb this position.
 */
using UnityEngine;

public class BombOnDisable : MonoBehaviour
{
    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.Bomb(transform.position);
        }
    }
}
