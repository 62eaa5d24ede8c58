/*
 * Tracks the player's hit points, saving every change through SavedStats so health carries across
 * scene reloads, and turns item counts from ItemManager into effects. Each frame Update recomputes
 * maxHealth from item counts, clamps health to it, and tints the sprite while rage is above zero,
 * while a coroutine started in Start drains rage by one per second. TakeDamage is the entry point
 * for hits: it ignores hits during invincibility, then applies damage, rage, cactus and meteorite
 * spawns, and either spends GlassHeart items to survive or calls Die, which clears items and
 * reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour
{
    public Item itemBroken; // Reference to the item object

    // Display settings
    public Sprite displaySpriteBroken; // Image to display
    public string displayNameBroken; // Name to display
    public string descriptionBroken; // Description to display
    public GameObject splashTextPrefab;

    public int maxHealth = 6;
    /// <summary>
    /// Loaded from SavedStats in Start rather than from maxHealth, so the value survives scene
    /// reloads.
    /// </summary>
    private int currentHealth;
    public float invincibilityDuration = 1.5f; // Duration of invincibility frames
    /// <summary>
    /// Set by TakeDamage; Update counts invincibilityTimer up from zero and clears this flag once
    /// the timer reaches invincibilityDuration.
    /// </summary>
    private bool isInvincible;
    private float invincibilityTimer;
    /// <summary>
    /// StartRage and AddRage raise it and RageTimer lowers it by one per second down to zero; any
    /// nonzero value counts as rage being active.
    /// </summary>
    private float rage = 0f;
    public float cactusSizeMultiplier = 1f;
    public GameObject cactusPrefab;


    public Color defaultColor = Color.white;
    public Color angryColor = Color.red;
    public SpriteRenderer spriteRenderer;


    public AudioClip hitSound; // Assign the hit sound effect in the Inspector
    private AudioSource audioSource;

    public GameObject meteoritePrefab;

    private void Start()
    {
        // Health comes from the persistent SavedStats object instead of starting at maxHealth, so
        // damage taken carries into a reloaded scene.
        int healthFromSave = SavedStats.Instance.GetPlayerHealth();
        audioSource = GetComponent<AudioSource>(); // Get the AudioSource component
        currentHealth = healthFromSave;
        StartCoroutine(RageTimer());
    }

    private void Update()
    {
        // Decrease invincibility timer
        if (isInvincible)
        {
            invincibilityTimer += Time.deltaTime;
            if (invincibilityTimer >= invincibilityDuration)
            {
                isInvincible = false;
                invincibilityTimer = 0f;
            }
        }
        
        var HealthUpCount = ItemManager.Instance.GetItemCount("HealthUp");

        var CursedCount = ItemManager.Instance.GetItemCount("CursedDamage");

        var CursedCountHp = ItemManager.Instance.GetItemCount("CursedHP");
        
        // Example: 2 HealthUp, 1 CursedDamage and 1 CursedHP give 6 + 4 - 2 + 4 = 12. The cap is
        // recomputed every frame, so gaining or losing items changes it at once.
        maxHealth = 6 + (HealthUpCount * 2) - (CursedCount * 2) + (CursedCountHp * 4);

        if (rage != 0)
        {
            SetColor(spriteRenderer, angryColor);
        }
        else
        {
            SetColor(spriteRenderer, defaultColor);
        }

        // This clamp also handles the value Die saves: after the reload, Start loads that large
        // number and the first Update cuts it to maxHealth and saves it, so the player restarts at
        // full health.
        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
            SavedStats.Instance.SetPlayerHealth(currentHealth);
        }

        // Check if player is dead
        if (currentHealth <= 0)
        {
            // Also catches health reaching zero by paths other than TakeDamage, which handles its
            // own death case.
            Die();
        }
    }

    public void TakeDamage(int damage)
    {
        // Every effect below, including the hit sound, is skipped while invincible.
        if (!isInvincible)
        {
            if (hitSound != null)
            {
                audioSource.PlayOneShot(hitSound); // Play the hit sound effect
            }
            
            // Saved immediately so the loss persists even if the scene reloads.
            currentHealth -= damage;
            SavedStats.Instance.SetPlayerHealth(currentHealth);
            
            // With at least one Rage item, the first hit sets rage to 3 plus the item count and
            // later hits while rage lasts add the count again; e.g. with 2 items rage goes to 5,
            // then 7.
            if (ItemManager.Instance.GetItemCount("Rage") != 0)
            {
                if (rage == 0)
                {
                    StartRage();
                }
                else
                {
                    AddRage();
                }
            }
            
            Cactus();
            Meteorite();

            // Set after all hit effects, so further hits within invincibilityDuration seconds are
            // ignored.
            isInvincible = true;

            if (currentHealth <= 0)
            {
                // Each GlassHeart heals one point; e.g. at health -1 with 3 GlassHearts, health
                // becomes 2, all 3 are removed, itemBroken is picked up and HalfHealthUp rises by
                // 2.
                var countGH = ItemManager.Instance.GetItemCount("GlassHeart");
                
                
                if (countGH != 0)
                {
                    Heal(countGH);
                    ItemManager.Instance.RemoveItems("GlassHeart", countGH);
                    ItemManager.Instance.PickUpItem(itemBroken);
                    ItemManager.Instance.IncreaseItemCount("HalfHealthUp", countGH - 1);

                    // One splash per broken heart, queued in SplashText so they show one after
                    // another.
                    for (int i = 0; i < countGH; i++)
                    {
                        TriggerSplashText();
                    }

                    if (currentHealth > maxHealth)
                    {
                        currentHealth = maxHealth;
                    }
                }
                else
                {
                    Die();
                }
            }
        }
    }
    
    public bool CheckHealth()
    {
        if (currentHealth == maxHealth)
        {
            return true;
        }

        return false;
    }

    public void HealToMax()
    {
        currentHealth = maxHealth;
        SavedStats.Instance.SetPlayerHealth(currentHealth);
    }

    /// <summary>
    /// Adds without clamping; Update cuts any excess down to maxHealth on the next frame and saves
    /// it.
    /// </summary>
    public void Heal(int healedHealth)
    {
        currentHealth += healedHealth;
        SavedStats.Instance.SetPlayerHealth(currentHealth);
    }

    private void Die()
    {
        // Perform player death actions here
        ItemManager.Instance.ClearAllItems();
        Debug.Log("Player has died!");
        // A value far above maxHealth is saved so that after ReloadScene the clamp in Update
        // resets the player to full health.
        SavedStats.Instance.SetPlayerHealth(999999999);
        ReloadScene();
    }

    public int GetCurrentHealth()
    {
        return currentHealth;
    }

    private void ReloadScene()
    {
        // Reload the current scene
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public int GetMaxHealth()
    {
        return maxHealth;
    }

    public void StartRage()
    {
        var count = ItemManager.Instance.GetItemCount("Rage");
        rage = 3 + count;
    }

    public float GetRage()
    {
        return rage;
    }

    public void AddRage()
    {
        var count = ItemManager.Instance.GetItemCount("Rage");
        rage += count;
    }

    /// <summary>
    /// Started once in Start and runs for the component's lifetime, subtracting one per second and
    /// flooring at zero.
    /// </summary>
    private IEnumerator RageTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f); // Wait for 1 second
            rage -= 1;
            if (rage < 0)
            {
                rage = 0;
            }
        }    
    }

    private void Cactus()
    {
        // Each LEGO item grows the spawned cactus by 10 percent; e.g. 3 items scale it by 1.3.
        var count = ItemManager.Instance.GetItemCount("LEGO");
        if (count != 0)
        {
            cactusSizeMultiplier = 1f + (0.1f * count);
            GameObject cactus = Instantiate(cactusPrefab, transform.position, Quaternion.identity);
            cactus.transform.localScale *= cactusSizeMultiplier;

        }
    }

    private void SetColor(SpriteRenderer graphic, Color newColor)
    {
        graphic.color = newColor;
    }
    
    private void TriggerSplashText()
    {
        Instantiate(splashTextPrefab, transform.position, Quaternion.identity);

        // The queue is static, so whichever SplashText instance exists picks this entry up.
        SplashText.EnqueueSplashText(displayNameBroken, descriptionBroken, displaySpriteBroken);

    }

    private void Meteorite()
    {
        // One meteorite per item, each at a random offset of up to 5 units on each axis from the
        // player.
        int meteoriteCount =  ItemManager.Instance.GetItemCount("Meteorite");
        if (meteoriteCount > 0)
        {
            for (int i = 0; i < meteoriteCount; i++)
            {
                Vector3 meteoriteOffset = new Vector3(Random.Range(-5f,5f), Random.Range(-5f,5f), 0f);
                Instantiate(meteoritePrefab, transform.position + meteoriteOffset, Quaternion.identity);
            }
        }
    }
    

}
