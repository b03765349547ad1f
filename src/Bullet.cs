/*
 * Bounces or removes a bullet when its trigger touches a tagged collider: NoReflect destroys it,
 * ReflectX and ReflectY negate one velocity axis, and Target reports a clear to the scene's
 * PuzzleManager.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "NoReflect")
        {
            Destroy(this.transform.gameObject);
        }
        else if (collider.tag == "ReflectX")
        {
            Vector2 v = GetComponent<Rigidbody2D>().velocity;
            v.x *= -1;
            GetComponent<Rigidbody2D>().velocity = v;
        }
        else if (collider.tag == "ReflectY")
        {
            Vector2 v = GetComponent<Rigidbody2D>().velocity;
            v.y *= -1;
            GetComponent<Rigidbody2D>().velocity = v;
        }
        else if (collider.tag == "Target")
        {
            // The bullet is left alive after a Target hit, so it keeps moving.
            GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>().Clear();
        }
    }
}
