using UnityEngine;

public class Help : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Hides instead of destroying, so the panel can be shown again.
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
