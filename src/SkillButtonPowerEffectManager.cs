/*
 * Animates two copies of a power-effect prefab around a skill button. In rectangle mode they sweep
 * along the rectangle's edges in opposite directions; in round mode they spin around a centre at a
 * set radius. The init methods pick the mode, showEffect creates the copies for a pile level from
 * 1 to 3, and setEffectVisible shows or hides them and pauses the animation. Update places them
 * from the time since level load, so no progress is stored between frames.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class SkillButtonPowerEffectManager : MonoBehaviour {
	
	private float minX = -50;
	private float maxX = 50;	
	private float minY = -50;
	private float maxY = 50;
	private float posZ = -5;
	/// <summary>
	/// Seconds spent on each edge in rectangle mode; initEffectRect sets it to a quarter of the lap
	/// time, e.g. 2 s gives 0.5.
	/// </summary>
	private float piece = 0.5f;
	/// <summary>
	/// In round mode, the distance of each copy's first child from its rotating parent.
	/// </summary>
	private float radius;

    private enum DIRECTION
    {
        RIGHT,
        DOWN,
        LEFT,
        UP
    }
	
	private GameObject effectObj1;
	private GameObject effectObj2;
	private Transform effectTran1;
	private Transform effectTran2;
	private DIRECTION currentDirection1;
	private DIRECTION currentDirection2 = DIRECTION.LEFT;	

	/// <summary>
	/// The pile level currently shown, with 0 meaning none; showEffect rebuilds nothing when asked
	/// for the same level.
	/// </summary>
	private int pile;
	private bool isRectMove = true;
	private bool isVisible = true;
	
	public void initEffectRect(Vector2 minVec, Vector2 maxVec, float time) {
		isRectMove = true;
		minX = minVec.x;
		maxX = maxVec.x;
		minY = minVec.y;
		maxY = maxVec.y;
		piece = time/4;
	}
	
	public void initEffectRound(float radius) {
		isRectMove = false;
		this.radius = radius;
	}
	
	/// <summary>
	/// The stored flag also hides copies that showEffect creates later, and it stops Update.
	/// </summary>
	public void setEffectVisible(bool isShow) {
		
		if (isShow) {
			if (effectObj1 != null) {
				effectObj1.SetActive(true);
			}
			if (effectObj2 != null) {
				effectObj2.SetActive(true);
			}
		} else {
			if (effectObj1 != null) {
				effectObj1.SetActive(false);
			}
			if (effectObj2 != null) {
				effectObj2.SetActive(false);
			}
		}
		
		isVisible = isShow;
	}

	public void showEffect(int pile) {
		// Levels outside 1 to 3, or equal to the current one, are ignored. Otherwise both copies
		// are destroyed and recreated from the prefab for that level.
		if (pile >= 1 && pile <= 3 && this.pile != pile) {
			this.pile = pile;
			if (effectObj1 != null) {
				DestroyImmediate(effectObj1);	
				effectObj1 = null;
			}
			if (effectObj2 != null) {
				DestroyImmediate(effectObj2);	
				effectObj2 = null;
			}
			effectTran1 = null;
			effectTran2 = null;
			effectObj1 = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battleInterface/skillbuttonpowereffect"+pile+"Prefab") as GameObject);
			effectObj2 = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battleInterface/skillbuttonpowereffect"+pile+"Prefab") as GameObject);
			effectTran1 = effectObj1.transform;
			effectTran2 = effectObj2.transform;
			
			if (isRectMove) {
				effectTran1.localPosition = new Vector3(minX, minY, posZ);
				effectTran2.localPosition = new Vector3(minX, minY, posZ);
			} else {
				effectTran1.localPosition = new Vector3(0, 22, -10);
				effectTran2.localPosition = new Vector3(0, 22, -10);
				effectTran1.GetChild(0).localPosition = new Vector3(radius, 0, 0);
				effectTran2.GetChild(0).localPosition = new Vector3(radius, 0, 0);
			}
						
			if (!isVisible) {
				effectObj1.SetActive(false);
				effectObj2.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Resetting pile to 0 lets the next showEffect rebuild even at the same level.
	/// </summary>
	public void clean() {
		pile = 0;
		if (effectObj1 != null) {
			DestroyImmediate(effectObj1);	
			effectObj1 = null;
		}
		if (effectObj2 != null) {
			DestroyImmediate(effectObj2);	
			effectObj2 = null;
		}
		effectTran1 = null;
		effectTran2 = null;
	}

	private void OnDestroy() {
		if (effectObj1 != null) {
			DestroyImmediate(effectObj1);	
		}
		if (effectObj2 != null) {
			DestroyImmediate(effectObj2);	
		}
		effectTran1 = null;
		effectTran2 = null;
	}
	
	
	void Update () {
		if (!isVisible) {
			return;
		}
		
		float time = Time.timeSinceLevelLoad;

		if (!isRectMove) {
			// Turns 3 radians per second, about 172 degrees; the second copy is 180 degrees off so
			// the two stay opposite.
			float angle = time * Mathf.Rad2Deg * 3;
			effectTran1.localRotation = Quaternion.AngleAxis(angle + 180, Vector3.forward);
			effectTran2.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		} else {
			// Reduces time to one lap, picks the edge by quarter and subtracts that edge's start.
			// For example, with piece 0.5 and t = 1.2, copy 1 is on LEFT with time 0.2, so x = 50
			// - 100 * 0.4 = 10 on the default rectangle.
			time = time%(piece*4);

			if (time < piece) {
				currentDirection1 = DIRECTION.RIGHT;
				currentDirection2 = DIRECTION.LEFT;
			}
			else if (time < piece*2) {
				currentDirection1 = DIRECTION.DOWN;
				currentDirection2 = DIRECTION.UP;
				time -= piece;
			}
			else if (time < piece*3) {
				currentDirection1 = DIRECTION.LEFT;
				currentDirection2 = DIRECTION.RIGHT;
				time -= piece*2;
			}
			else if (time < piece*4) {
				currentDirection1 = DIRECTION.UP;
				currentDirection2 = DIRECTION.DOWN;
				time -= piece*3;
			}

			// Copy 1 goes RIGHT along maxY, DOWN along maxX, LEFT along minY, then UP along minX;
			// copy 2 runs LEFT, UP, RIGHT, DOWN on the same edges.
			if (effectTran1 != null) {
				Vector3 vec = effectTran1.localPosition;
				if(currentDirection1 == DIRECTION.RIGHT) {
					vec.x = minX + (maxX-minX) * (time/piece);				
					vec.y = maxY;
					effectTran1.localPosition = vec;
				}
				else if(currentDirection1 == DIRECTION.LEFT) {
					vec.x = maxX - (maxX-minX) * (time/piece);				
					vec.y = minY;
					effectTran1.localPosition = vec;
				}
				else if(currentDirection1 == DIRECTION.DOWN) {
					vec.y = maxY - (maxY-minY) * (time/piece);				
					vec.x = maxX;
					effectTran1.localPosition = vec;
				}
				else if(currentDirection1 == DIRECTION.UP) {
					vec.y = minY + (maxY-minY) * (time/piece);				
					vec.x = minX;
					effectTran1.localPosition = vec;
				}
			}
			if (effectTran2 != null) {
				Vector3 vec = effectTran2.localPosition;
				if(currentDirection2 == DIRECTION.RIGHT) {
					vec.x = minX + (maxX-minX) * (time/piece);				
					vec.y = maxY;
					effectTran2.localPosition = vec;
				}
				else if(currentDirection2 == DIRECTION.LEFT) {
					vec.x = maxX - (maxX-minX) * (time/piece);				
					vec.y = minY;
					effectTran2.localPosition = vec;
				}
				else if(currentDirection2 == DIRECTION.DOWN) {
					vec.y = maxY - (maxY-minY) * (time/piece);				
					vec.x = maxX;
					effectTran2.localPosition = vec;
				}
				else if(currentDirection2 == DIRECTION.UP) {
					vec.y = minY + (maxY-minY) * (time/piece);				
					vec.x = minX;
					effectTran2.localPosition = vec;
				}
			}
		}
	}
}
