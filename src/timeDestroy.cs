/*
 * Every 0.1 seconds the sprite is set to white at the current alpha, then the alpha drops by 0.05.
 * With stone set, the PolygonCollider2D turns off once alpha reaches 0.5, about one second in from
 * alpha 1.
 */
using UnityEngine;

public class timeDestroy : MonoBehaviour {
    SpriteRenderer sprite;
    float alpha;
    public bool stone = false;
    void Start(){
        sprite = GetComponent<SpriteRenderer>();
        alpha = sprite.color.a;
        StartCoroutine(Destroy());
    }

    System.Collections.IEnumerator Destroy(){
       while (alpha >= 0){
           yield return new WaitForSeconds(0.1f);
            sprite.color = new Color(1,1,1,alpha);
            alpha -= 0.05f;
            if(stone && alpha <= 0.5f){
                GetComponent<PolygonCollider2D>().enabled = false;
            }
       }
    }
}
