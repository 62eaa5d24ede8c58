/*
 * Computes sword damage from held items each time a collider enters the trigger and applies it to
 * enemies and bosses, also destroying objects tagged Red bullet and knocking back regular enemies.
 * PlayerHealth is found once in Start and polled every frame to switch on the rage bonus.
 */
using System.Collections;
using UnityEngine;

public class SwordHit : MonoBehaviour
{
    public float BaseSwordDamage = 3f;
    private float SwordDamage;
    public float rageDamage = 2f;
    public float knockbackForce = 5f;
    public float knockbackDuration = 0.2f;
    
    private PlayerHealth playerHealth;
    
    /// <summary>
    /// Only ever set to true in this class, once PlayerHealth reports nonzero rage.
    /// </summary>
    private bool isRage;

    private void Start()
    {
        playerHealth = FindObjectOfType<PlayerHealth>();
    }
    
    private void Update()
    {
        if (playerHealth.GetRage() != 0)
        {
            isRage = true;
        }
    }
    

    private void OnTriggerEnter2D(Collider2D other)
    {
        EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
        BossEnemy Boss = other.GetComponent<BossEnemy>();

        var DamageUpCount = ItemManager.Instance.GetItemCount("DamageUp");
        
        var CursedCount = ItemManager.Instance.GetItemCount("CursedDamage");
        
        var NukeCount = ItemManager.Instance.GetItemCount("NukeJuice");
        
        
        if (isRage)
        {
            // Example: base 3 with 1 DamageUp, 1 CursedDamage and 2 NukeJuice gives 3 + 1 + 2 + 2
            // - 2 = 6 with rage, or 4 without.
            SwordDamage = BaseSwordDamage + DamageUpCount + rageDamage + (CursedCount*2) - (NukeCount*1);
        }
        else
        {
            SwordDamage = BaseSwordDamage + DamageUpCount + (CursedCount*2) - (NukeCount*1);
        }

        // The floor of 1 keeps NukeJuice from lowering a hit below one point.
        if (SwordDamage < 1)
        {
            SwordDamage = 1;
        }
        
        if (other.CompareTag("Red bullet"))
        {
            Destroy(other.gameObject);
        }

        if (other.CompareTag("Enemy"))
        {
            enemyHealth.TakeDamage(SwordDamage);

            Rigidbody2D enemyRigidbody = other.GetComponent<Rigidbody2D>();
            if (enemyRigidbody != null)
            {
                Vector2 knockbackDirection = (other.transform.position - transform.position).normalized;
                // Zeroing velocity first makes the push the same however the enemy was moving;
                // StopKnockback then halts it after knockbackDuration.
                enemyRigidbody.velocity = Vector2.zero;
                enemyRigidbody.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);
                StartCoroutine(StopKnockback(enemyRigidbody));
            }
        }
        
        if (other.CompareTag("Boss"))
        {
            Rigidbody2D enemyRigidbody = other.GetComponent<Rigidbody2D>();
            Boss.TakeDamage(SwordDamage);
            // Bosses get no push, and their velocity is zeroed right away.
            StartCoroutine(StopKnockbackInstant(enemyRigidbody));

        }
    }

    private IEnumerator StopKnockback(Rigidbody2D enemy)
    {
        yield return new WaitForSeconds(knockbackDuration);

        // The enemy may be destroyed during the wait, so Unity's null check guards this access.
        if (enemy != null)
        {
            enemy.velocity = Vector2.zero;
        }

        yield return null;
    }
    
    private IEnumerator StopKnockbackInstant(Rigidbody2D enemy)
    {
        if (enemy != null)
        {
            enemy.velocity = Vector2.zero;
        }

        yield return null;
    }
   

}
