/*
 * Plays the "fade" animation on the listed objects: on every one of them when this component is
 * disabled, or only on the one whose name matches an object entering its 2D trigger.
 */
using UnityEngine;

namespace dorlabex
{
	public class OnlineAwardFade : MonoBehaviour
	{
		public GameObject[] list;

		void OnDisable()
        {
			foreach (GameObject c in list)
            {
				c.GetComponent<Animation>().Play("fade");
            }
			Debug.Log("on disable");
		}

        private void OnTriggerEnter2D(Collider2D col)
        {
            foreach (GameObject c in list)
            {
				// Matching is by GameObject name only, so every listed object with that name
				// fades.
				if (c.name == col.gameObject.name)
                {
					c.GetComponent<Animation>().Play("fade");
				}				
			}			
		}
    }
}
