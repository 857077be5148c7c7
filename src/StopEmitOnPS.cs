using UnityEngine;

public class StopEmitOnPS : MonoBehaviour
{
    public ParticleSystem ps;
    public float timer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            var emission = ps.emission;
            emission.enabled = false;

            gameObject.SetActive(false);
        }
    }
}
