using UnityEngine;

/// <summary>
/// Records the last left-click screen position in label; nothing displays it.
/// </summary>
public class GetMousePos : MonoBehaviour
{
  public Camera camera;
  string label =string.Empty;

	// Use this for initialization
	void Start () {
    print(Screen.height);
	}
	
	// Update is called once per frame
	void Update ()
  {
    if (Input.GetMouseButtonDown(0))
    {
      label = Input.mousePosition.ToString();
    }
	}

  void OnGUI()
  {
  }
}
