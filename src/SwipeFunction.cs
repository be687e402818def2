using UnityEngine;

public class SwipeFunction : MonoBehaviour
{
	private bool isSwipe;

	private Vector2 startPos;
	
	private GameObject parent;
	
	private string rightFunc;
	private string leftFunc;
	
	void Awake()
	{
		isSwipe = true;
	}
	
	public void init(GameObject parent, string rightFunc, string leftFunc)
	{
		this.parent = parent;

		this.rightFunc = rightFunc;
		this.leftFunc = leftFunc;
	}
	
	void Update ()
	{		
#if UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX
		if(Input.GetMouseButtonDown (0))
		{
			isSwipe = true;
			startPos = Input.mousePosition;
			
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(isSwipe)
			{
				Vector2 nextPos = Input.mousePosition;
				Vector2 d = nextPos - startPos;
				
				if (Mathf.Abs (d.x) > 30.0f) 
				{
					
					if (d.x >= 0)
					{              	
						parent.SendMessage(rightFunc);
					} 
					else if (d.x <= 0)
					{					
						parent.SendMessage(leftFunc);
					} 					
				}
			}
		}
#endif
	}
}
