/*
 * Plus and Minus step the scrollbar by deltaValue. When enabledArrows is set, Check hides m at
 * values up to 0.1 and p at 0.9 or above.
 */
using UnityEngine.UI;
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
	public Scrollbar scrollbar;
	public float deltaValue = 0.12f;
	public GameObject m;
	public GameObject p;
	public bool enabledArrows;

	private void OnEnable(){
		Check();
	}

	public void Plus(){
		scrollbar.value +=deltaValue;
	}

	public void Minus(){
		scrollbar.value -=deltaValue;
	}
	
	public void Check(){
		if(enabledArrows == true){
			if(scrollbar.value <= 0.1f){
				m.SetActive(false);
			} else {
				m.SetActive(true);
			}

			if(scrollbar.value >= 0.9f){
				p.SetActive(false);
			} else {
				p.SetActive(true);
			}
		}
	}
}
