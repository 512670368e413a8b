using UnityEngine;

/// <summary>
/// A copy of an icon that flies to a target after a delay and then removes itself, e.g. the
/// material icons flying into the unit on an ability-up.
/// </summary>
public class UIMoveIcon : MonoBehaviour
{
	public enum Type
	{
		AbilityUp,
	}

	private const float	MOVE_TIME	= 0.3f;

	private Vector3		m_vStart;
	private Transform	m_target;
	private float		m_fDelay;
	private float		m_fTime;

	public static UIMoveIcon Create(Type type, ItemIcon icon, GameObject target, float delay)
	{
		GameObject go = Instantiate(icon.gameObject, icon.transform.parent);
		go.transform.position = icon.transform.position;

		UIMoveIcon move = go.AddComponent<UIMoveIcon>();
		move.m_vStart	= icon.transform.position;
		move.m_target	= target.transform;
		move.m_fDelay	= delay;
		move.m_fTime	= 0f;
		return move;
	}

	void Update()
	{
		m_fTime += Time.deltaTime;
		if (m_fTime < m_fDelay)
		{
			return;
		}

		float t = Mathf.Clamp01((m_fTime - m_fDelay) / MOVE_TIME);
		transform.position = Vector3.Lerp(m_vStart, m_target.position, t);

		if (t >= 1f)
		{
			Destroy(gameObject);
		}
	}
}
