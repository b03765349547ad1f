/*
 * Fires bullets on a fixed frame interval in a diagonal direction that is picked once from the
 * object's name. Start chooses one of two direction tables from the active scene and the static
 * ParameterHolder.BallEyeLeft flag. Update counts frames and calls Shot, which spawns a Bullet
 * prefab just ahead of the eye and sets its Rigidbody2D velocity.
 */
using UnityEngine;

public class BallEye : MonoBehaviour
{
    private Vector2 direction;
    private Vector3 facingDirection;
    public GameObject Bullet;
    public float speed;
    /// <summary>
    /// Frames since the last shot; reset to zero whenever a shot fires.
    /// </summary>
    private int frameCount;
    public int shotFrequency;

    // Start is called before the first frame update
    void Start()
    {
        frameCount = 0;
        // 古いデータ読んでるときはおかしくなるの阻止
        if ((ParameterHolder.BallEyeLeft && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Title") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HowToPlay")
        {
            // Only these four clone names set a direction; any other name leaves direction at
            // zero, so its bullets spawn but do not move.
            switch (this.name)
            {
                case "BallEyeBack(Clone)":
                    direction = new Vector2(-1, 1);
                    facingDirection = Vector3.up;
                    break;
                case "BallEyeRight(Clone)":
                    direction = new Vector2(1, 1);
                    facingDirection = Vector3.right;
                    break;
                case "BallEyeFront(Clone)":
                    direction = new Vector2(1, -1);
                    facingDirection = Vector3.down;
                    break;
                case "BallEyeLeft(Clone)":
                    direction = new Vector2(-1, -1);
                    facingDirection = Vector3.left;
                    break;
            }
        }
        else
        {
            switch (this.name)
            {
                case "BallEyeBack(Clone)":
                    direction = new Vector2(1, 1);
                    facingDirection = Vector3.up;
                    break;
                case "BallEyeRight(Clone)":
                    direction = new Vector2(1, -1);
                    facingDirection = Vector3.right;
                    break;
                case "BallEyeFront(Clone)":
                    direction = new Vector2(-1, -1);
                    facingDirection = Vector3.down;
                    break;
                case "BallEyeLeft(Clone)":
                    direction = new Vector2(-1, 1);
                    facingDirection = Vector3.left;
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        frameCount++;
        // With shotFrequency 3 a shot fires on every third frame; a value of 1 or less fires every
        // frame.
        if (frameCount >= shotFrequency)
        {
            frameCount = 0;
            Shot();
        }
    }

    private void Shot()
    {
        // Spawns half a unit out on the facing side; since direction is 1 on both axes, the bullet
        // travels at about 1.41 times speed.
        GameObject obj = Instantiate(this.Bullet, transform.position + (facingDirection * 0.5f), new Quaternion());
        obj.GetComponent<Rigidbody2D>().velocity = direction * speed;
    }
}
