using UnityEngine;

/// <summary>
/// Slides the held block back and forth along x at a steady speed, between its spawn x and the
/// middle (x = 0).
/// </summary>
public class movator : MonoBehaviour
{
    const float speed = 1f;

    float startX;
    float travelled;

    void Awake()
    {
        startX = transform.position.x;
    }

    void Update()
    {
        travelled += speed * Time.deltaTime;
        float x = startX - Mathf.Sign(startX) * Mathf.PingPong(travelled, Mathf.Abs(startX));
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
