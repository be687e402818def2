/*
 * Shows a sprite 200 units above the given local position at scale 40, shrinks it to 25, moves it
 * up and fades it over 1.5 seconds, then destroys the object. init needs the sprite that Awake
 * looks up.
 */
using UnityEngine;

public class BufDebufTextManager : MonoBehaviour {

	public UISprite img;
	private Vector3 Pos;

	void Awake()
	{
		img = transform.FindChild("img").GetComponent<UISprite>();
	}

	public void init( Vector3 Pos )
	{
		this.Pos = Pos;

		scaleChange();

		iTween.MoveTo( img.gameObject, iTween.Hash("y", 150f , "z", 0f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "time", 2f,"ignoretimescale",true));
	}

	private void scaleChange()
	{
		transform.localPosition = new Vector3( Pos.x, Pos.y + 200f, Pos.z - 50f );

		img.transform.localScale = new Vector3( 40f, 40f, 1 );

		iTween.ScaleTo( img.gameObject, iTween.Hash( "x", 25f, "y", 25f, "easeType",iTween.EaseType.linear, "time",0.5f,"delay",0.2f,"ignoretimescale",true));
	}

	void Start () {
	
	}
	
	void Update () {

		if( img.alpha > 0 )
		{
			img.alpha -= Time.deltaTime / 1.5f;
		}else
		{
			Destroy( gameObject );
		}
	}
}
