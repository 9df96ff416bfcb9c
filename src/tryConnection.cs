/*
 * Returns false only when Unity reports no network reachability; no connection is actually
 * attempted.
 */
using UnityEngine;

public class tryConnection : MonoBehaviour
{
    public static bool isInternet(){
        if(Application.internetReachability == NetworkReachability.NotReachable){
            return false;
        } else {
            return true;
        }
    }
}
