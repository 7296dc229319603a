/*
 * Waits 0.2 seconds after creation, then announces itself with a booster-boom event. OnBomb plays
 * its destruction animation. OnDie sets the bomb and slower booster buttons back to enabled with a
 * count of 0, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class BoosterBompScript : MonoBehaviour
{
	private Vector3 				currentPosition;
	private Vector3					targetPosition;
	
	private float					time;
	private BlockPoint				targetPoint;									// точка назначения
	private int						targetType;										// тип блока назначения
	
	private BLOCKS_STATE			blockState;										// состояние блока
	private BLOCKS_DIRECTION		blockDirection;									// направление, в котором движется блок
	
	private BlockPoint				point;											// текущая позиция
	private float					mdistance;										// расстояние до блока назначения
	
	private Animator anim;

	public BlockPoint Position
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
			
			// изменяем сцену
			transform.position = DefineValues.BlockPointToPos(point);
		}
	}

	private void Awake()
	{
		anim = gameObject.GetComponent<Animator>();
		StartCoroutine(StartBomb());
	}

	private IEnumerator StartBomb()
	{
		// 14.08.2015 добавляем задержку, чтобы правильно прорисовался слой
		yield return new WaitForSeconds(0.2f);

		EventsPull.Instance.PublishBoosterBoom(gameObject);
	}

	public void OnBomb()
	{
		if (anim)
		{
			anim.SetTrigger("BlockDestroyByBomb");
		}
	}

	public void OnDie()
	{
		// Count 0 is passed with ENABLED for both buttons.
		EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_BOMB, BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, 0);
		EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_SLOWER, BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, 0);

		Destroy(gameObject);
	}
}
