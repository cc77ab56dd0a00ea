using UnityEngine;

/// <summary>
/// Mode 4: once switched on at the drop, a block that touches another block cloned from the same
/// prefab destroys both.
/// </summary>
public class BlockScript : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        // Unity sends collisions to switched-off scripts too.
        if (enabled && collision.gameObject.name == gameObject.name)
        {
            Destroy(collision.gameObject);
            Destroy(gameObject);
        }
    }
}
