using UnityEngine;

public class FadeIn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides rather than destroys, so the overlay can be reactivated.
    /// </summary>
    public void OnAnimationEnd()
    {
        this.gameObject.SetActive(false);
    }
}
