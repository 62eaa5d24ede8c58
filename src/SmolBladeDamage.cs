/*
 * Deals BaseBladeDamage once to whatever enters this trigger, using EnemyHealth for objects tagged
 * Enemy and BossEnemy for objects tagged Boss.
 */
using UnityEngine;

public class SmolBladeDamage : MonoBehaviour
{
    public float BaseBladeDamage = 3f;

    private void OnTriggerEnter2D(Collider2D other)
    {
        EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
        BossEnemy Boss = other.GetComponent<BossEnemy>();
        
        if (other.CompareTag("Enemy"))
        {
            enemyHealth.TakeDamage(BaseBladeDamage);
        }
        
        if (other.CompareTag("Boss"))
        {
            Boss.TakeDamage(BaseBladeDamage);
        }
        
    }
}
