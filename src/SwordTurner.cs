using UnityEngine;

public class SwordTurner : MonoBehaviour
{
    public float rotationSpeed = 5f;
    public Animator swordAnimator;

    private void Update()
    {
        // Get the mouse position in world coordinates
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Calculate the direction vector from the object to the mouse
        Vector3 direction = mousePosition - transform.position;
        direction.Normalize();

        // Calculate the rotation angle in degrees
        float rotationAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90f;

        // Create a target rotation quaternion based on the rotation angle
        Quaternion targetRotation = Quaternion.Euler(0f, 0f, rotationAngle);

        // Smoothly interpolate between the current rotation and the target rotation
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        
        if (Input.GetMouseButtonDown(0))
        {
            // Fires on every click, independent of the spawn cooldown in SwordControl.
            swordAnimator.SetTrigger("Swing");
        }
    }
}
