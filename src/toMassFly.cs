/*
 * At start, adds one to Massive.flyKol when fly is set, otherwise to Massive.spawnKol.
 */
using UnityEngine;

public class toMassFly : MonoBehaviour
{
    public bool fly;
    // Start is called before the first frame update
    void Start()
    {
        if(fly == true){
            Massive.flyKol++;
        }
        else {
            Massive.spawnKol++;
        }
    }
}
