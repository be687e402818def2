using UnityEngine;

/** @ingroup NC_Effect
 * @brief 부모 객체에서 분리된 객체의 경우 Parent Object의 이펙트 툴 연동이 불가해질 경우
 * @param NcDetachObject 추가후 LinkObject를 설정해 준다
 * @details
 */
public class NcDetachObject : NcEffectBehaviour
{
	/// <summary>
	/// Object driven on this one's behalf once it sits outside the effect hierarchy.
	/// </summary>
	public GameObject m_LinkGameObject;
	
	public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject detachObject = parentObj.AddComponent<NcDetachObject>();
		detachObject.m_LinkGameObject = linkObject;
		return detachObject;
	}
	
	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{	
		// Speed changes pass to the linked object only at runtime. The link is not null-checked on
		// this path.
		if( bRuntime == true )
			NsEffectManager.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
	}
	
	public override void OnSetActiveRecursively(bool bActive)
	{
		// Skipped when no object is linked.
		if( m_LinkGameObject != null )
			NsEffectManager.SetActiveRecursively(m_LinkGameObject, bActive);
	}
};
