using UnityEngine;

public class tail : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Massive.tail = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
