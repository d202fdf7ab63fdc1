/*
 * Exposes the most recently started instance statically and lets callers show or hide its
 * GameObject or load a scene by name.
 */
using UnityEngine;

public class Interface : MonoBehaviour
{
		public static Interface instance;
		
		void Start()
		{
				instance=this;
		}
		
		public void display()
		{
				this.gameObject.SetActive(true);
		}
		
		public void hide()
		{
				this.gameObject.SetActive(false);
		}
		
		public void launchScene(string _scene)
		{
				Application.LoadLevel(_scene);
		}
}
