/*
 * Plays the shared effect sound, then asks the Canvas's Menu to show the named level list.
 */
using UnityEngine;

public class ShowListLevels : MonoBehaviour
{
    private Menu menu;
    void Start(){
        menu = GameObject.Find("Canvas").GetComponent<Menu>();
    }
    
    public void ShowList(string name){
        effectPlay.instance.Play();
        menu.ShowList(name);
    }
}
