using UnityEngine;

public class ExplosionA : MonoBehaviour
{
    public GameObject ExpB;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Spawns ExpB at the same position before removing this object, so the effect continues
    /// without a gap.
    /// </summary>
    public void OnExplosionEndA()
    {
        Instantiate(ExpB, transform.position, new Quaternion());
        Destroy(this.transform.gameObject);
    }
}
